using System;
using System.Net;
using System.Web.Services.Protocols;
using System.Xml.XPath;

using QlmLicenseLib.QlmAspService;

namespace QlmLicenseLib
{
	/// <summary>
	/// An implmentation of the IQlmLicense interface that allows COM compatible applications to validate and check out licenses using the product key.
	/// </summary>
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region IQlmLicense Clsss

		#region Methods

		/// <summary>
		/// Renews the maintenance plan.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="renewalDate">The renewal date.</param>
		/// <param name="errorMessage">The error message.</param>
		/// <returns></returns>
		public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
		{
			errorMessage = string.Empty;

			bool ret = false;
			string encryptedResults = string.Empty;

			try
			{
				// The normalized URL is used for both branches and for the error message; this
				// method does not call EnsureWebServiceUtilsCreated, so wsUtils must already
				// exist.
				webServiceUrl = GetWebserviceUrl2(webServiceUrl);
				string encryptedValue = wsUtils.EncryptWebServiceParameter(activationKey, wsUtils.GetAESPassword(), encryptionEncoding);

				// If the URL is neither pure REST nor provider REST, no call is made,
				// encryptedResults stays empty and the parser alone decides the return value and
				// message.
				if (IsPureREST(webServiceUrl))
				{
					encryptedResults = QlmLicenseLib.QlmPureRestWebService.QlmPureRestService.RenewMaintenancePlanEx(webServiceUrl, encryptedValue, renewalDate);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					encryptedResults = QlmLicenseLib.QlmCommunityService.QlmService.RenewMaintenancePlanEx(GetWebServiceUrl(webServiceUrl, guid), encryptedValue, renewalDate);
				}

				// A null license info is passed because only the success flag and the error
				// message are needed from the renewal reply.
				ILicenseInfo licenseInfo = null;
				// parse the xml fault code from the results
				ret = ParseResultsEx(encryptedResults, ref licenseInfo, ref errorMessage);
			}
			catch (WebException e)
			{
				// Web failures are logged with the URL; any other exception only produces a
				// message, and in both cases the method returns false.
				errorMessage = LogException(Resource.QlmLicense_RenewMaintenancePlanEx, e, webServiceUrl);
			}
			catch (Exception er)
			{
				errorMessage = GetErrorMsgFromException(Resource.QlmLicense_RenewMaintenancePlanEx, er, webServiceUrl);
			}

			return ret;
		}

		/// <summary>
		/// Determines whether the computer is illegal using the specified WebServiceUrl, ActivationKey, ComputerKey, ComputerID, ComputerName, QlmVersion and response.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <param name="computerID">The computer ID.</param>
		/// <param name="computerName">The computer name.</param>
		/// <param name="qlmVersion">The QLM version.</param>
		/// <param name="response">The response.</param>
		/// <returns></returns>
		public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
		{
			response = string.Empty;

			QlmService qs = null;

			EnsureWebServiceUtilsCreated();
			EnsureWebServiceUrl(webServiceUrl);

			try
			{
				string encryptedValue = wsUtils.EncryptWebServiceParameter(activationKey, wsUtils.GetAESPassword(), encryptionEncoding);
				// The computed computer type is discarded here; neither the REST nor the SOAP call
				// below sends a computer type.
				GetComputerType();
				if (IsPureREST(webServiceUrl))
				{
					response = QlmLicenseLib.QlmPureRestWebService.QlmPureRestService.IsIllegalComputer(GetWebserviceUrl2(webServiceUrl), encryptedValue, computerKey, computerID, computerName, qlmVersion);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					qs = CreateQlmService(webServiceUrl);
					// The URL is replaced by the one the service object actually uses, so a
					// WebException logged below names the endpoint that was really contacted.
					webServiceUrl = qs.Url;

					response = qs.IsIllegalComputer(encryptedValue, computerKey, computerID, computerName, qlmVersion);
				}
			}
			catch (WebException e)
			{
				response = LogException(Resource.QlmLicense_IsIllegalComputer, e, webServiceUrl);
			}

			// The four IsIllegalComputer variants share this tail: a non-WebException from
			// encryption or the call escapes to the caller, while a WebException is turned into a
			// logged message in response and then fed to the parser like any server reply.
			ILicenseInfo licenseInfo = new LicenseInfo();
			string errMessage = string.Empty;

			// A reply that does not parse also counts as illegal, so an unreachable server or an
			// empty response marks the computer illegal rather than legal; only a parsed reply
			// whose status is not Error returns false.
			if (ParseResultsEx(response, ref licenseInfo, ref errMessage))
			{
				if (licenseInfo.ReturnStatus == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines whether the specified web service URL is illegal computer ex.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <param name="computerID">The computer ID.</param>
		/// <param name="computerName">The computer name.</param>
		/// <param name="qlmVersion">The QLM version.</param>
		/// <param name="autoActivate">if set to <c>true</c> [automatic activate].</param>
		/// <param name="response">The response.</param>
		public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
		{
			response = string.Empty;

			QlmService qs = null;

			EnsureWebServiceUtilsCreated();
			EnsureWebServiceUrl(webServiceUrl);

			try
			{
				string encryptedValue = wsUtils.EncryptWebServiceParameter(activationKey, wsUtils.GetAESPassword(), encryptionEncoding);

				if (IsPureREST(webServiceUrl))
				{
					response = QlmLicenseLib.QlmPureRestWebService.QlmPureRestService.IsIllegalComputerEx(GetWebserviceUrl2(webServiceUrl), encryptedValue, computerKey, computerID, computerName, qlmVersion, autoActivate);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					qs = CreateQlmService(webServiceUrl);
					webServiceUrl = qs.Url;

					response = qs.IsIllegalComputerEx(encryptedValue, computerKey, computerID, computerName, qlmVersion, autoActivate);
				}
			}
			catch (WebException e)
			{
				response = LogException(Resource.QlmLicense_IsIllegalComputer, e, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string errMessage = string.Empty;

			if (ParseResultsEx(response, ref licenseInfo, ref errMessage))
			{
				if (licenseInfo.ReturnStatus == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines whether [is illegal computer ex2].
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <param name="computerID">The computer ID.</param>
		/// <param name="computerName">The computer name.</param>
		/// <param name="qlmVersion">The QLM version.</param>
		/// <param name="autoActivate">if set to <c>true</c> [automatic activate].</param>
		/// <param name="computerType">Type of the computer.</param>
		/// <param name="response">The response.</param>
		public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
		{
			response = string.Empty;

			QlmService qs = null;

			EnsureWebServiceUtilsCreated();
			EnsureWebServiceUrl(webServiceUrl);

			try
			{
				string encryptedValue = wsUtils.EncryptWebServiceParameter(activationKey, wsUtils.GetAESPassword(), encryptionEncoding);

				if (IsPureREST(webServiceUrl))
				{
					response = QlmLicenseLib.QlmPureRestWebService.QlmPureRestService.IsIllegalComputerEx2(GetWebserviceUrl2(webServiceUrl), encryptedValue, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					qs = CreateQlmService(webServiceUrl);
					webServiceUrl = qs.Url;
					response = qs.IsIllegalComputerEx2(encryptedValue, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType);
				}
			}
			catch (WebException e)
			{
				response = LogException(Resource.QlmLicense_IsIllegalComputer, e, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string errMessage = string.Empty;

			if (ParseResultsEx(response, ref licenseInfo, ref errMessage))
			{
				if (licenseInfo.ReturnStatus == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Determines whether the specified web service URL is illegal computer ex3.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <param name="computerID">The computer ID.</param>
		/// <param name="computerName">The computer name.</param>
		/// <param name="qlmVersion">The QLM version.</param>
		/// <param name="autoActivate">if set to <c>true</c> [automatic activate].</param>
		/// <param name="computerType">Type of the computer.</param>
		/// <param name="_applicationVersion">The application version.</param>
		/// <param name="response">The response.</param>
		public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
		{
			response = string.Empty;

			QlmService qs = null;

			EnsureWebServiceUtilsCreated();
			EnsureWebServiceUrl(webServiceUrl);

			try
			{
				string encryptedValue = wsUtils.EncryptWebServiceParameter(activationKey, wsUtils.GetAESPassword(), encryptionEncoding);

				// A null or whitespace version argument falls back to the version held by this
				// instance.
				string applicationVersion = StringUtils.IsNullOrWhiteSpace(_applicationVersion) ? this.applicationVersion : _applicationVersion;
				// None means the caller left the type open, so it is detected locally before the
				// request is built.
				if (computerType == EComputerType.None)
				{
					computerType = GetComputerType();
				}

				if (IsPureREST(webServiceUrl))
				{
					response = QlmLicenseLib.QlmPureRestWebService.QlmPureRestService.IsIllegalComputerEx3(GetWebserviceUrl2(webServiceUrl), encryptedValue, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, applicationVersion);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					qs = CreateQlmService(webServiceUrl);
					webServiceUrl = qs.Url;

					response = qs.IsIllegalComputerEx3(encryptedValue, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, applicationVersion);
				}
			}
			catch (WebException e)
			{
				response = LogException(Resource.QlmLicense_IsIllegalComputer, e, webServiceUrl);
			}

			ILicenseInfo licenseInfo = new LicenseInfo();
			string errMessage = string.Empty;

			if (ParseResultsEx(response, ref licenseInfo, ref errMessage))
			{
				if (licenseInfo.ReturnStatus == ReturnStatus.Error)
				{
					return true;
				}
				return false;
			}
			return true;
		}

		public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
		{
			return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
		}

		public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
		{
			return GetDashboardInfoEx2(webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);
		}

		/// <summary>
		/// Gets the dashboard info ex2.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="recentOrders">The recent orders.</param>
		/// <param name="upcomingRenewals">The upcoming renewals.</param>
		/// <param name="filter">The filter.</param>  
		/// <param name="affiliateID">The affiliate ID.</param>
		/// <returns></returns>

		public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
		{
			EnsureWebServiceUtilsCreated();
			EnsureWebServiceUrl(webServiceUrl);

			string results = string.Empty;
			try
			{
				string encryptedFilter = wsUtils.EncryptWebServiceParameter(filter, wsUtils.GetAESPassword(), encryptionEncoding);

				if (IsPureREST(webServiceUrl))
				{
					results = QlmLicenseLib.QlmPureRestWebService.QlmPureRestService.GetDashboardInfoEx2(GetWebserviceUrl2(webServiceUrl), encryptedFilter, recentOrders, upcomingRenewals, affiliateID);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					QlmService qs = CreateQlmService(webServiceUrl);
					webServiceUrl = qs.Url;
					try
					{
						results = qs.GetDashboardInfoEx2(encryptedFilter, recentOrders, upcomingRenewals, affiliateID);
						// An older server answers the Ex2 call with a SOAP fault text instead of
						// throwing; the request is then retried through GetDashboardInfoEx with an
						// encrypted empty filter, so the caller's filter is dropped.
						if (results.Contains(Resource.SoapFaultErrorMsg))
						{
							//handles older servers
							encryptedFilter = wsUtils.EncryptWebServiceParameter("", wsUtils.GetAESPassword(), encryptionEncoding);
							results = qs.GetDashboardInfoEx(encryptedFilter, recentOrders, upcomingRenewals);
						}
					}
					catch (SoapException)
					{
						try
						{
							results = qs.GetDashboardInfoEx(encryptedFilter, recentOrders, upcomingRenewals);
							if (results.Contains(Resource.SoapFaultErrorMsg))
							{
								//handles older servers
								encryptedFilter = wsUtils.EncryptWebServiceParameter("", wsUtils.GetAESPassword(), encryptionEncoding);
								results = qs.GetDashboardInfoEx(encryptedFilter, recentOrders, upcomingRenewals);
							}
						}
						catch
						{
						}
					}
				}
			}
			catch (WebException e)
			{
				// The log uses the IsIllegalComputer resource text, so dashboard failures appear
				// under that caption.
				results = LogException(Resource.QlmLicense_IsIllegalComputer, e, webServiceUrl);
			}

			// A DashboardInfo is returned even on failure; the parse message is not passed back,
			// so callers must inspect the object's fields.
			DashboardInfo dashboardInfo = new DashboardInfo();
			string message = string.Empty;

			QlmWebServiceUtils.ParseDashboardInfoResults(dashboardInfo, results, ref message);

			return dashboardInfo;
		}

		/// <summary>
		///  Gets the licensing information about the license and maintenance plan of the user.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="activationKey">The activation key.</param>
		/// <param name="computerKey">The computer key.</param>
		/// <param name="computerID">The computer ID.</param>
		/// <returns></returns>
		public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
		{
			// The object is created before the call so the catch blocks can mark it unregistered;
			// parsing still runs afterwards on whatever results holds.
			DashboardLicenseInfo ldi = new DashboardLicenseInfo();
			EnsureWebServiceUtilsCreated();
			EnsureWebServiceUrl(webServiceUrl);

			string results = string.Empty;
			try
			{
				string encryptedValue = wsUtils.EncryptWebServiceParameter(activationKey, wsUtils.GetAESPassword(), encryptionEncoding);

				if (IsPureREST(webServiceUrl))
				{
					results = QlmPureRestWebService.QlmPureRestService.GetDashboardLicenseInfo(GetWebserviceUrl2(webServiceUrl), encryptedValue, computerKey, computerID);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					QlmService qs = CreateQlmService(webServiceUrl);
					webServiceUrl = qs.Url;

					results = qs.GetDashboardLicenseInfo(encryptedValue, computerKey, computerID);
				}
			}
			catch (WebException e)
			{
				results = LogException(Resource.QlmLicense_IsIllegalComputer, e, webServiceUrl);
				ldi.IsRegistered = false;
			}
			catch (Exception)
			{
				ldi.IsRegistered = false;
			}

			string errorMessage = string.Empty;
			QlmWebServiceUtils.ParseDashboardLicenseInfoResults(ldi, results, ref errorMessage);

			return ldi;
		}

		/// <summary>
		/// Logs the event.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL.</param>
		/// <param name="source">The source.</param>
		/// <param name="eventID">The event ID.</param>
		/// <param name="type">The type.</param>
		/// <param name="category">The category.</param>
		/// <param name="details">The details.</param>
		/// <returns></returns>
		public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
		{
			// Only the source is encrypted; category and details travel as given. Web errors are
			// ignored and the method always returns true, so the result never reports delivery.
			try
			{
				string encryptedSource = wsUtils.EncryptWebServiceParameter(source, wsUtils.GetAESPassword(), encryptionEncoding);

				if (IsPureREST(webServiceUrl))
				{
					QlmLicenseLib.QlmPureRestWebService.QlmPureRestService.LogEvent(GetWebserviceUrl2(webServiceUrl), encryptedSource, eventID, (int)type, category, details);
				}
				else if (IsProviderREST(webServiceUrl))
				{
					QlmService qs = CreateQlmService(webServiceUrl);
					webServiceUrl = qs.Url;

					// The local event type is cast to the SOAP proxy's enum, which assumes both
					// enums keep the same numeric values.
					qs.LogEvent(encryptedSource, eventID, (QlmAspService.QlmEventType)type, category, details);
				}
			}
			catch (WebException)
			{
			}

			return true;
		}

		/// <summary>
		/// Parses the results ex.
		/// </summary>
		/// <param name="results">The results.</param>
		/// <param name="message">The message.</param>
		/// <returns></returns>
		public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
		{
			// The ref overload may replace the reference, but this wrapper takes it by value, so a
			// new object created by the parser is not seen by the caller; only changes to the
			// passed instance are.
			return ParseResultsEx(results, ref licenseInfo, ref message);
		}

		/// <summary>
		/// Parses the results ex2.
		/// </summary>
		/// <param name="results">The results.</param>
		/// <param name="message">The message.</param>
		/// <returns></returns>
		public ILicenseInfo ParseResultsEx2(string results, ref string message)
		{
			// A fresh LicenseInfo is always returned, and the parse result flag is dropped, so
			// success must be read from message or the object's status.
			ILicenseInfo licenseInfo = new LicenseInfo();
			ParseResultsEx(results, ref licenseInfo, ref message);
			return licenseInfo;
		}
		#endregion
		#endregion
	}
}
