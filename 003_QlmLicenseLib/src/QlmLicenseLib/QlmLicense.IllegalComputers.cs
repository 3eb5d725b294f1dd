using System;
using System.Net;
using System.Xml.Serialization;
using System.IO.Compression;
using System.ServiceModel;
using System.Security.Cryptography.Xml;
using System.ComponentModel;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	/// <summary>
	/// Integration class to the Quick License Manager server license service.
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region RenewSubscriptionEndpoint

		/// <summary>
		/// RenewSubscriptionEx  (new functionality)
		/// <para>
		/// This method should be called explicitly by the user to renew the subscription for a given
		/// license activation key.
		/// </para>
		/// </summary>
		/// <param name="webServiceUrl">
		/// The service name (use empty or null to use the default value).
		/// 
		/// This is the license activation service URL.
		/// </param>						
		/// <param name="activationKey">
		/// Contains the license activation key (as provided during the purchase).
		/// </param>
		/// <param name="expiryDate">
		/// The application expiration date for the particular server computer.
		/// </param>
		/// <param name="quantity">
		/// Contains the number of seats that is valid for this particular computer.
		/// </param>
		/// <param name="floating">
		/// Whether each client computer can have its own seat.
		/// False (it is a server seat): one seat for one server computer. with any number of clients
		/// True (it is floating seat): N seats for N clients.
		/// </param>
		/// <param name="productProperties">
		/// Additional properties to be associated with the license.
		/// Format should be multiple lines of "name=value\n". 
		/// </param>
		/// <param name="errorMessage">
		/// Contains the error message if an error occurs.
		/// </param>
		/// <returns>
		/// True if no error, false otherwise (an error message will be found in errorMessage).
		/// </returns>
		public bool RenewSubscriptionEx(string webServiceUrl
									  , string activationKey
									  , DateTime expiryDate
									  , int quantity
									  , bool floating
									  , string productProperties
									  , out string errorMessage
									   )
		{
			errorMessage = String.Empty;
			string response = String.Empty;
			QlmService qlmService;

			ILicenseInfo licenseInfo;

			String activationKey2;

			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			try	
			{
				activationKey2 = wsUtils.EncodeActivationKey(activationKey, wsUtils.GetComputerID(), encryptionEncoding);

				// Servers flagged as old by IsOldService are called through GetQlmServerResponse
				// on the activation endpoint instead of through the generated QlmService proxy.
				if (IsOldService(webServiceUrl))                            //support old servers
				{
					response = GetQlmServerResponse(ActivationServiceEndpoint(webServiceUrl), activationKey2, expiryDate, quantity, floating, productProperties, GetQlmVersionForServerCall());
				}
				else                                                        //newer QLM server
				{
					qlmService = GetQlmServiceEndpoint(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					try
					{
						// Blocking on .Result wraps any service fault in an AggregateException,
						// which the catch below inspects; a WebException raised here also arrives
						// wrapped, so the outer WebException handler does not see it.
						response = qlmService.RenewSubscriptionExAsync(QlmWebServiceUtils.soapExtension, activationKey2, expiryDate, quantity, floating, productProperties, GetQlmVersionForServerCall()).Result.response;
					}
					catch (AggregateException ex)
					{
						bool b1;
						int errorCode = ExceptionHelper.GetErrorCode(ex);
						// Only this one error code triggers the fallback to the older
						// RenewSubscription call. That call takes no version argument. Any other
						// AggregateException is swallowed, response stays empty, and the empty
						// string goes on to ParseResponse2.
						b1 = errorCode == -2146233088;
						if (b1)
						{
							// The fallback call is not guarded. If it also fails, its
							// AggregateException leaves the method uncaught.
							response = qlmService.RenewSubscriptionAsync(QlmWebServiceUtils.soapExtension, activationKey2, expiryDate, quantity, floating, productProperties).Result.response;
						}
					}
				}
			}
			catch (WebException ex)
			{
				// The transient error text takes the place of the server response, so
				// ParseResponse2 below handles network failures and real replies the same way.
				response = getTransientErrorResponse(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			// A fresh license object is created on every call so that ParseResponse2 never fills
			// in values left over from an earlier request.
			licenseInfo = QlmWebServiceUtils.GetNewLicenseObject();

			// The result depends only on ParseResponse2. The server status is not checked
			// separately here, unlike the IsIllegalComputer methods.
			if (ParseResponse2(response, ref licenseInfo, ref errorMessage))
			{
				return true;
			}

			return false;

		}
		#endregion
		#region RenewMaintenancePlanEndpoint

		/// <summary>
		/// RenewMaintenancePlanEx (new functionality)
		/// <para>
		/// This method should be called explicitly by the user to renew the maintenance plan for a given
		/// license activation key.
		/// </para>
		/// </summary>
		/// <param name="webServiceUrl">
		/// The service name (use empty or null to use the default value).
		/// 
		/// This is the license activation service URL.
		/// </param>		
		/// <param name="activationKey">
		/// Contains the license activation key (as provided during the purchase).
		/// </param>
		/// <param name="renewalDate">The date to renew the maintenance plan to.</param>
		/// <param name="errorMessage">
		/// Contains the error message if an error occurs.
		/// </param>
		/// <returns>
		/// True if no error, false otherwise (an error message will be found in errorMessage).
		/// </returns>
		public bool RenewMaintenancePlanEx(string webServiceUrl
										 , string activationKey
										 , DateTime renewalDate
									     , out string errorMessage
											  )
		{
		    errorMessage = String.Empty;
            string activationKey2;
		    bool status = false;
		    string response = String.Empty;
		    QlmService qlmService;

		    try
		    {
		        // Unlike the other methods, this one resolves the URL to the activation endpoint
		        // before anything else. It does not call ResetServiceSession or
		        // ConfigureServiceUrl, and IsOldService receives the resolved URL.
		        webServiceUrl = ActivationServiceEndpoint(webServiceUrl);

		        activationKey2 = wsUtils.EncodeActivationKey(activationKey, wsUtils.GetComputerID(), encryptionEncoding);

		        if (IsOldService(webServiceUrl)) //support old servers
		            response = GetQlmServerResponse(webServiceUrl, activationKey2, renewalDate);
		        else //newer QLM server
		        {
		            // This endpoint is built from guid instead of the binding and SOAP-extension
		            // settings that the other methods use.
		            qlmService = GetQlmServiceEndpoint(webServiceUrl, guid);
		            response =
		                qlmService.RenewMaintenancePlanAsync(QlmWebServiceUtils.soapExtension, activationKey2, renewalDate).Result.
		                    response;
		        }

		        ILicenseInfo licenseInfo;
		        // ParseResponse2 gets a null license object here, so only its success flag and
		        // errorMessage are used.
		        licenseInfo = null;

		        status = ParseResponse2(response, ref licenseInfo, ref errorMessage);
		    }
		    catch (System.Net.WebException ex)
		    {
		        // On failure the error text goes into errorMessage rather than being parsed as a
		        // response, and status stays false. An AggregateException from .Result is caught
		        // by the general handler below.
		        errorMessage = getTransientErrorResponse(Resource.ErrorProcessingRequest, ex, webServiceUrl);
		    }
		    catch (System.Exception ex)
		    {
		        errorMessage = GetErrorResponse(Resource.ErrorProcessingRequest, ex, webServiceUrl);
		    }

		    return status;

		}
		#endregion
		#region IsIllegalComputerEndpoint

		/// <summary>
		/// IsIllegalComputer
		/// <para>
		/// Asks the license server whether the given computer is flagged as illegal.
		/// </para>
		/// </summary>
		/// <param name="webServiceUrl">
		/// The service name (use empty or null to use the default value).
		/// 
		/// This is the license activation service URL.
		/// </param>		
		/// <param name="activationKey">
		/// Contains the license activation key (as provided during the purchase).
		/// </param>
		/// <param name="computerKey">
		/// The unique key used to identify a computer. This is typically the computer hardware ID.
		/// </param>
		/// <param name="computerID">
		/// The computer identifier, or type (client or server). 
		/// See GetLicenseInfo() for a more detail description.
		/// </param>
		/// <param name="computerName">
		/// The name of the computer.
		/// </param>
		/// <param name="qlmVersion">The version of QLM installed on the computer</param>
		/// <param name="response">Contains the server response as inserted by the server</param>
		/// <returns>
		/// True if the server reports an error or its response cannot be processed, false otherwise.
		/// </returns>	
		public bool IsIllegalComputer(string webServiceUrl,
         string activationKey, string computerKey, string computerID,
         string computerName, string qlmVersion, out string response)
		{		
			ReturnStatus status;
			string activationKey2;
			response = string.Empty;
			string errorMessage;
			EComputerType computerType;
			QlmService qlmService;

			// The session is reset and the URL configured before any request, so a previous call's
			// service state cannot leak into this one.
			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			ILicenseInfo licenseInfo;

			try	
			{
				activationKey2 = wsUtils.EncodeActivationKey(activationKey, wsUtils.GetComputerID(), encryptionEncoding);
				// This computer type is worked out but is not sent to either server call.
				computerType = DefaultComputerTypeEx();
				if (IsOldService(webServiceUrl))
				{
					response = GetQlmServerResponse(ActivationServiceEndpoint(webServiceUrl), activationKey2, computerKey, computerID, computerName, qlmVersion);
				}
				else
				{
					qlmService = GetQlmServiceEndpoint(webServiceUrl, GetServiceBinding(), enableSoapExtension);						
					// A failure inside .Result throws AggregateException, which is not a
					// WebException, so it leaves this method uncaught.
					response = qlmService.IsIllegalComputerAsync(QlmWebServiceUtils.soapExtension, activationKey2, computerKey, computerID, computerName, qlmVersion).Result.results;
				}
			}
			catch (WebException ex)
			{
				response = getTransientErrorResponse(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			// The response is parsed into a new object, so Status comes only from this reply.
			licenseInfo = QlmWebServiceUtils.GetNewLicenseObject();	

			errorMessage = string.Empty;
			// The return value is inverted relative to the renew methods: true means "error or
			// unparsable", and false means that the server returned a non-error status.
			if (ParseResponse2(response, ref licenseInfo, ref errorMessage))
			{ 	
				// ParseResponse2 returning true is taken to mean that QlmServerResponse is filled
				// in; the code reads it without a null check.
				status = licenseInfo.QlmServerResponse.Status;
				if (status == ReturnStatus.Error)
				{
					return true;
				}
	    		return false;
			}
			// A response that cannot be parsed, including an empty one, is reported as true, the
			// same as a server error.
			return true;
		}

		/// <summary>
		/// IsIllegalComputerEx (new functionality)
		/// <para>
		/// Asks the license server whether the given computer is flagged as illegal.
		/// </para>
		/// </summary>
		/// <param name="webServiceUrl">
		/// The service name (use empty or null to use the default value).
		/// 
		/// This is the license activation service URL.
		/// </param>						
		/// <param name="activationKey">
		/// Contains the license activation key (as provided during the purchase).
		/// </param>
		/// <param name="computerKey">
		/// The unique key used to identify a computer. This is typically the hardware ID.
		/// </param>
		/// <param name="computerID">
		/// The computer object identifier, or type (client or server). 
		/// See GetLicenseInfo() for a more detail description.
		/// </param>
		/// <param name="computerName">
		/// The name of the computer.
		/// </param>
		/// <param name="qlmVersion">The version of QLM installed on the computer</param>
		/// <param name="autoActivate">
		/// Passed on to the server along with the request.
		/// </param>
		/// <param name="response">Contains the server response as inserted by the server</param>
		/// <returns>
		/// True if the server reports an error or its response cannot be processed, false otherwise.
		/// </returns>
		public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey,
		 string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
		{
			ReturnStatus status;
			string errorMessage;
			QlmService qlmService;

			response = string.Empty;

			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			ILicenseInfo licenseInfo;

			try
			{
				var activationKey2 = wsUtils.EncodeActivationKey(activationKey, wsUtils.GetComputerID(), encryptionEncoding);
				if (IsOldService(webServiceUrl))
				{
					// The autoActivate flag is passed to both the old and the new server paths.
					response = GetQlmServerResponse(ActivationServiceEndpoint(webServiceUrl), activationKey2, computerKey, computerID, computerName, qlmVersion, autoActivate);
				}
				else
				{
					qlmService = GetQlmServiceEndpoint(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					response = qlmService.IsIllegalComputerExAsync(QlmWebServiceUtils.soapExtension, activationKey2, computerKey, computerID,
					 computerName, qlmVersion, autoActivate).Result.results;
				}
			}
			catch (WebException ex)
			{
				// AggregateException from .Result is not caught here and propagates to the caller.
				response = getTransientErrorResponse(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			licenseInfo = QlmWebServiceUtils.GetNewLicenseObject();

			errorMessage = string.Empty;
			if (ParseResponse2(response, ref licenseInfo, ref errorMessage))
			{
				status = licenseInfo.QlmServerResponse.Status;
				if (status == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			// A parse failure returns true, so callers cannot tell "illegal or error" apart from
			// "no usable reply".
			return true;
		}
		#endregion
		
		/// <summary>
		/// IsIllegalComputerEx2 (new function)
		/// <para>
		/// Asks the license server whether the given computer is flagged as illegal.
		/// </para>
		/// </summary>
		/// <param name="webServiceUrl">
		/// The service name (use empty or null to use the default value).
		/// 
		/// This is the license activation service URL.
		/// </param>						
		/// <param name="activationKey">
		/// Contains the license activation key (as provided during the purchase).
		/// </param>
		/// <param name="computerKey">
		/// The unique key used to identify a computer. This is typically the hardware ID.
		/// </param>
		/// <param name="computerID">
		/// The computer object identifier, or type (client or server). 
		/// See GetLicenseInfo() for a more detail description.
		/// </param>
		/// <param name="computerName">
		/// The name of the computer.
		/// </param>
		/// <param name="qlmVersion">The version of QLM installed on the computer</param>
		/// <param name="autoActivate">
		/// Passed on to the server along with the request.
		/// </param>
		/// <param name="computerType">
		/// The type of the computer, passed on to the server.
		/// </param>
		/// <param name="response">Contains the server response as inserted by the server</param>
		/// <returns>
		/// True if the server reports an error or its response cannot be processed, false otherwise.
		/// </returns>
		public bool IsIllegalComputerEx2(string webServiceUrl,
	 string activationKey, string computerKey,
	 string computerID, string computerName, string qlmVersion,
	 bool autoActivate, EComputerType computerType, out string response)
		{
			ReturnStatus status;
			string errorMessage;
			QlmService qlmService;
			
			response = string.Empty;

			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			ILicenseInfo licenseInfo;

			try	
			{
				var activationKey2 = wsUtils.EncodeActivationKey(activationKey, wsUtils.GetComputerID(), encryptionEncoding);
				if (IsOldService(webServiceUrl))
				{
					response = GetQlmServerResponse(ActivationServiceEndpoint(webServiceUrl), activationKey2, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType);
				}
				else
				{
					qlmService = GetQlmServiceEndpoint(webServiceUrl, GetServiceBinding(), enableSoapExtension);						
					// The proxy takes the computer type as an int, while the old-server overload
					// takes the enum itself.
					response = qlmService.IsIllegalComputerEx2Async(QlmWebServiceUtils.soapExtension, activationKey2, computerKey, computerID, computerName, qlmVersion, autoActivate, (int) computerType).Result.results;
				}
			}
			catch (WebException ex)
			{
				// Only WebException is converted into an error response. Faults wrapped by .Result
				// escape.
				response = getTransientErrorResponse(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			licenseInfo = QlmWebServiceUtils.GetNewLicenseObject();

			errorMessage = string.Empty;
			if (ParseResponse2(response, ref licenseInfo, ref errorMessage))
			{ 	
				status = licenseInfo.QlmServerResponse.Status;
				if (status == ReturnStatus.Error)
				{
					return true;
				}
	    		return false;
			}
			// Parse failure is treated the same as an error status.
			return true;
		}

		/// <summary>
		/// IsIllegalComputerEx3 (new function)
		/// <para>
		/// Asks the license server whether the given computer is flagged as illegal.
		/// </para>
		/// </summary>
		/// <param name="webServiceUrl">
		/// The service name (use empty or null to use the default value).
		/// 
		/// This is the license activation service URL.
		/// </param>						
		/// <param name="activationKey">
		/// Contains the license activation key (as provided during the purchase).
		/// </param>
		/// <param name="computerKey">
		/// The unique key used to identify a computer. This is typically the hardware ID.
		/// </param>
		/// <param name="computerID">
		/// The computer object identifier, or type (client or server). 
		/// See GetLicenseInfo() for a more detail description.
		/// </param>
		/// <param name="computerName">
		/// The name of the computer.
		/// </param>
		/// <param name="qlmVersion">The version of QLM installed on the computer</param>
		/// <param name="autoActivate">
		/// Passed on to the server along with the request.
		/// </param>
		/// <param name="computerType">
		/// The type of the computer, passed on to the server. When None, the default computer type is used.
		/// </param>
		/// <param name="_applicationVersion">
		/// The application version passed on to the server. When empty, the current application version is used.
		/// </param>
		/// <param name="response">Contains the server response as inserted by the server</param>
		/// <returns>
		/// True if the server reports an error or its response cannot be processed, false otherwise.
		/// </returns>
		public bool IsIllegalComputerEx3(string webServiceUrl,
	 string activationKey, string computerKey,
	 string computerID, string computerName, string qlmVersion,
	 bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
		{			
			ReturnStatus status;
			string errorMessage;
			QlmService qlmService;

			response = string.Empty;

			ResetServiceSession();
			ConfigureServiceUrl(webServiceUrl);

			ILicenseInfo licenseInfo;

			try
			{
				var activationKey2 = wsUtils.EncodeActivationKey(activationKey, wsUtils.GetComputerID(), encryptionEncoding);
				// Both null and whitespace-only versions fall back to the applicationVersion
				// field.
				var appVersion = string.IsNullOrWhiteSpace(_applicationVersion) ? applicationVersion : _applicationVersion;

				// None is replaced with the default type before either call, so the server never
				// receives None from this method.
				if (computerType == EComputerType.None)
				{
					computerType = DefaultComputerTypeEx();
				}

				if (IsOldService(webServiceUrl))
				{
					// The old-server path receives the computer type already cast to int, matching
					// the value the new path sends.
					response = GetQlmServerResponse(ActivationServiceEndpoint(webServiceUrl), activationKey2, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, appVersion);
				}
				else
				{
					qlmService = GetQlmServiceEndpoint(webServiceUrl, GetServiceBinding(), enableSoapExtension);
					// This method maps onto the server's IsIllegalComputerEx4 operation, not an
					// Ex3 one.
					response = qlmService.IsIllegalComputerEx4Async(QlmWebServiceUtils.soapExtension, activationKey2, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, appVersion).Result.results;
				}
			}
			catch (WebException ex)
			{
				// AggregateException thrown by .Result is not handled here.
				response = getTransientErrorResponse(ErrorContextProvider.GetErrorContext(), ex, webServiceUrl);
			}

			licenseInfo = QlmWebServiceUtils.GetNewLicenseObject();

			errorMessage = string.Empty;
			if (ParseResponse2(response, ref licenseInfo, ref errorMessage))
			{
				status = licenseInfo.QlmServerResponse.Status;
				if (status == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			// An unparsable or empty response yields true, the same as a server-reported error.
			return true;
		}

		#region GetDashboardInfo
		/// <summary>
		/// This overload forwards an empty filter.
		/// </summary>
		public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
		{
			return GetDashboardInfo(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
		}

		public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
		{
			// This overload forwards an empty final argument to the five-argument
			// GetDashboardInfoEx.
			return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
		}
		#endregion
	}
}
