using System;
using System.IO;
using System.Net;
using System.Xml.XPath;
using QlmLicenseLib.QlmWebService;
using QlmLicenseLib.Serialization;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		/// <summary>
		/// Extends the subscription for the QLM license using the product key. 
		/// Do not public facing UI since the key is not encrypted.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="activationKey">The activation key. For example, 1234-1234-1234-1234</param>
		/// <param name="expiryDate">The new expiry date</param>
		/// <param name="quantity">The new quanity</param>
		/// <param name="floating">Whether it should be a floating license or node locked (default false)</param>
		/// <param name="productProperties">The product properties of the QLM product license in XML format (default empty)</param>
		/// <param name="errorMessage">A description of any error that might have occured while saving the settings.</param>
		/// <returns>True if the action was successful otherwise false and errorMessage will have a description of the problem</returns>
		/// <remarks>
		/// <para>See the QLM web services for information on the product properties and how to use them.</para>
		/// </remarks>
		public bool RenewSubscriptionEx(string webServiceUrl, string activationKey, System.DateTime expiryDate, int quantity, bool floating, string productProperties, out string errorMessage)
		{
			errorMessage = String.Empty;
			// The URL is normalised outside the try, so any exception from CheckWebServiceUrl
			// reaches the caller.
			webServiceUrl = CheckWebServiceUrl(webServiceUrl);
			string response = String.Empty;

			try
			{
				// The key is encrypted before the legacy check so both service paths receive the
				// same encrypted value. A fresh key from GenerateKey is used on each call.
				string _activationKey = wsUtils.Encrypt(activationKey, wsUtils.GenerateKey(), encryptionEncoding);
				if (this.IsLegacyWebService(webServiceUrl))
				{
					response = RenewSubscriptionLegacySrv(webServiceUrl, _activationKey, expiryDate, quantity, floating, productProperties, Version);
				}
				else
				{
					QlmService _service = this.GetWebService(webServiceUrl);
					try
					{
						response = _service.RenewSubscriptionEx(QlmWebServiceUtils.soapExtension, _activationKey, expiryDate, quantity, floating, productProperties, Version).response;
					}
					catch (AggregateException aex)
					{
						int win32error = this.GetAggregateExceptionInnerExceptionHResult(aex);

						// Only an inner HResult of -2146233088 switches to RenewSubscriptionExOld.
						// Any other AggregateException is swallowed, so response stays empty and
						// GetLicenseInfo decides the result from that empty string.
						bool useLegacyXmlSrv = win32error == -2146233088;
						if (useLegacyXmlSrv)
						{
							// The old operation takes no Version argument, so the caller's version
							// is not sent on this path.
							response = _service.RenewSubscriptionExOld(QlmWebServiceUtils.soapExtension, _activationKey, expiryDate, quantity, floating, productProperties).response;
						}
					}
				}

			}
			catch (WebException ex)
			{
				// A WebException is converted into a response string and parsed like a normal
				// reply, so errorMessage is filled by GetLicenseInfo rather than here.
				response = this.GetServiceResponseForWebException(ex, webServiceUrl);
			}

			// The info object is created before parsing because GetLicenseInfo fills it by
			// reference. Only the boolean result is returned.
			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			bool result = GetLicenseInfo(response, ref licenseInfo, ref errorMessage);
			return result;
		}

		/// <summary>
		/// Renews the maintenance plan for the product key. 
		/// Do not public facing UI since the key is not encrypted.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="activationKey">The activation key. For example, 1234-1234-1234-1234</param>
		/// <param name="renewalDate">The new renewal date</param>
		/// <param name="errorMessage">A description of any error that might have occured while renewing the maintenance plan</param>
		/// <returns>True if the action was successful otherwise false and errorMessage will have a description of the problem</returns>
		/// <remarks>
		/// <para>See the QLM web services for information on the product properties and how to use them.</para>
		/// </remarks>
		public bool RenewMaintenancePlanEx(string webServiceUrl, string activationKey, DateTime renewalDate, out string errorMessage)
		{
			errorMessage = String.Empty;
			bool result = false;

			string response = String.Empty;
			try
			{
				// The URL is normalised inside the try block so that failures from
				// CheckWebServiceUrl are also reported through errorMessage. The other methods
				// call it outside the try.
				webServiceUrl = CheckWebServiceUrl(webServiceUrl);
				string _activationKey = wsUtils.Encrypt(activationKey, wsUtils.GenerateKey(), encryptionEncoding);

				if (this.IsLegacyWebService(webServiceUrl))
				{
					response = RenewMaintenancePlanLegacySrv(webServiceUrl, _activationKey, renewalDate);
				}
				else
				{
					// This is the only call in the file that passes guid to GetWebService.
					QlmService _service = GetWebService(webServiceUrl, guid);
					response = _service.RenewMaintenancePlanEx(QlmWebServiceUtils.soapExtension, _activationKey, renewalDate).response;
				}

				// GetLicenseInfo is given a null licenseInfo here. Only the boolean result and
				// errorMessage are used by this method.
				ILicenseInfo licenseInfo = null;
				result = this.GetLicenseInfo(response, ref licenseInfo, ref errorMessage);
			}
			catch (WebException ex)
			{
				// The action name is lower-cased and then title-cased for the current culture. For
				// example, "RENEW" becomes "Renew" before it is placed in the message.
				errorMessage = GetServiceResponseForWebException(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Properties.Resources.GenericActionRenew.ToLower()), ex, webServiceUrl);
			}
			catch (Exception ex)
			{
				// Unlike the other methods here, any exception is caught and turned into
				// errorMessage, so this method returns false instead of throwing.
				errorMessage = GetGenericServiceResponseForWebException(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(Properties.Resources.GenericActionRenew.ToLower()), ex, webServiceUrl);
			}

			return result;
		}

		/// <summary>
		/// Tests to determine whether the computer (by its computer ID) is on the list of illegal or cloned computers for
		/// a specific product in the product portal. 
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="activationKey">The activation key. For example, 1234-1234-1234-1234</param>
		/// <param name="computerKey">The computer key which uniquely identifies the computer (hardware only)</param>
		/// <param name="computerID">The hardware ID (should be Guid.Empty for licenses generated from the QLM which do not have a Computer ID generation with support for network interface cards.</param>
		/// <param name="computerName">The computer name</param>
		/// <param name="qlmVersion">The QLM version</param>
		/// <param name="response">The returned response from the web service IsIllegalComputerEx method which converts the NoONE to ReturnStatus.AccessDenied along with a description in ReturnMessage.</param>
		/// <returns>True if the activation key is for a license which is illegal for this computer ID; otherwise false.</returns>
		/// <remarks>
		/// <para>See the QLM web services for requirements for using this method because encryption needs to be used.</para>
		/// <para>On the QLM for continuous verification this method should only be called to report illegal copies. If the state of the license
		/// status information on the QLM server is to be checked, use the IsIllegalComputerEx3/IsIllegalComputerEx method if the QlmAuthorizationService is used or IsIllegalComputerResult/IsIllegalComputerResultEx otherwise.</para>
		/// </remarks>
		public bool IsIllegalComputer(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, out string response)
		{
			response = String.Empty;
			webServiceUrl = CheckWebServiceUrl(webServiceUrl);

			try
			{
				string _activationKey = wsUtils.Encrypt(activationKey, wsUtils.GenerateKey(), encryptionEncoding);

				if (this.IsLegacyWebService(webServiceUrl))
				{
					response = IsIllegalComputerLegacySrv(webServiceUrl, _activationKey, computerKey, computerID, computerName, qlmVersion);
				}
				else
				{
					QlmService _service = this.GetWebService(webServiceUrl);
					response = _service.IsIllegalComputer(QlmWebServiceUtils.soapExtension, _activationKey, computerKey, computerID, computerName, qlmVersion).results;
				}
			}
			catch (WebException ex)
			{
				// The converted error response is parsed below. A failed parse makes this method
				// report the computer as illegal.
				response = this.GetServiceResponseForWebException(ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string errorMessage = String.Empty;
			bool result = GetLicenseInfo(response, ref licenseInfo, ref errorMessage);

			// NoOne should definitely mean access denied 
			return !result || licenseInfo.ReturnStatus == ReturnStatus.Error;
		}

		/// <summary>
		/// Tests to determine whether the computer (by its computer ID) is on the list of illegal or cloned computers for
		/// a specific product in the product portal. 
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="activationKey">The activation key. For example, 1234-1234-1234-1234</param>
		/// <param name="computerKey">The computer key which uniquely identifies the computer (hardware only)</param>
		/// <param name="computerID">The hardware ID (should be Guid.Empty for licenses generated from the QLM which do not have a Computer ID generation with support for network interface cards.</param>
		/// <param name="computerName">The computer name</param>
		/// <param name="qlmVersion">The QLM version</param>
		/// <param name="autoActivate">Whether to automatically activate with default settings if the computer key matches but the computer ID is different because the hardware has changed (IP address or MAC address changes are ignored)</param>
		/// <param name="response">The returned response from the web service IsIllegalComputerEx method which converts the NoONE to ReturnStatus.AccessDenied along with a description in ReturnMessage.</param>
		/// <returns>True if the activation key is for a license which is illegal for this computer ID; otherwise false.</returns>
		/// <remarks>
		/// <para>See the QLM web services for requirements for using this method because encryption needs to be used.</para>
		/// <para>On the QLM for continuous verification this method should only be called to report illegal copies. If the state of the license
		/// status information on the QLM server is to be checked, use the IsIllegalComputerEx3/IsIllegalComputerEx method if the QlmAuthorizationService is used or IsIllegalComputerResult/IsIllegalComputerResultEx otherwise.</para>
		/// </remarks>
		public bool IsIllegalComputerEx(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, out string response)
		{
			response = String.Empty;
			webServiceUrl = CheckWebServiceUrl(webServiceUrl);

			try
			{
				string _activationKey = wsUtils.Encrypt(activationKey, wsUtils.GenerateKey(), encryptionEncoding);

				if (this.IsLegacyWebService(webServiceUrl))
				{
					response = IsIllegalComputerLegacySrv(webServiceUrl, _activationKey, computerKey, computerID, computerName, qlmVersion, autoActivate);
				}
				else
				{
					QlmService _service = this.GetWebService(webServiceUrl);
					response = _service.IsIllegalComputerEx(QlmWebServiceUtils.soapExtension, _activationKey, computerKey, computerID, computerName, qlmVersion, autoActivate).results;
				}
			}
			catch (WebException ex)
			{
				response = this.GetServiceResponseForWebException(ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string errorMessage = String.Empty;
			bool result = GetLicenseInfo(response, ref licenseInfo, ref errorMessage);

			// NoOne should definitely mean access denied 
			return !result || licenseInfo.ReturnStatus == ReturnStatus.Error;
		}

		/// <summary>
		/// Tests to determine whether the computer (by its computer ID) is on the list of illegal or cloned computers for
		/// a specific product in the product portal.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="activationKey">The activation key. For example, 1234-1234-1234-1234</param>
		/// <param name="computerKey">The computer key which uniquely identifies the computer (hardware only)</param>
		/// <param name="computerID">The hardware ID (should be Guid.Empty for licenses generated from the QLM which do not have a Computer ID generation with support for network interface cards.</param>
		/// <param name="computerName">The computer name</param>
		/// <param name="qlmVersion">The QLM version</param>
		/// <param name="autoActivate">Whether to automatically activate with default settings if the computer key matches but the computer ID is different because the hardware has changed (IP address or MAC address changes are ignored)</param>
		/// <param name="computerType">The expected computer type</param>
		/// <param name="response">The returned response from the web service IsIllegalComputerEx method which converts the NoONE to ReturnStatus.AccessDenied along with a description in ReturnMessage.</param>
		/// <returns>True if the activation key is for a license which is illegal for this computer ID; otherwise false.</returns>
		/// <remarks>
		/// <para>See the QLM web services for requirements for using this method because encryption needs to be used.</para>
		/// <para>On the QLM for continuous verification this method should only be called to report illegal copies. If the state of the license
		/// status information on the QLM server is to be checked, use the IsIllegalComputerEx3/IsIllegalComputerEx method if the QlmAuthorizationService is used or IsIllegalComputerResult/IsIllegalComputerResultEx otherwise.</para>
		/// </remarks>
		public bool IsIllegalComputerEx2(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, out string response)
		{
			response = String.Empty;
			webServiceUrl = CheckWebServiceUrl(webServiceUrl);

			try
			{
				string _activationKey = wsUtils.Encrypt(activationKey, wsUtils.GenerateKey(), encryptionEncoding);

				if (this.IsLegacyWebService(webServiceUrl))
				{
					response = IsIllegalComputerLegacySrv(webServiceUrl, _activationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType);
				}
				else
				{
					QlmService _service = this.GetWebService(webServiceUrl);
					// The enum is sent as its integer value, so the service must share the same
					// numbering.
					response = _service.IsIllegalComputerEx2(QlmWebServiceUtils.soapExtension, _activationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType).results;
				}
			}
			catch (WebException ex)
			{
				response = this.GetServiceResponseForWebException(ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string errorMessage = String.Empty;
			bool result = GetLicenseInfo(response, ref licenseInfo, ref errorMessage);

			// NoOne should definitely mean access denied 
			return !result || licenseInfo.ReturnStatus == ReturnStatus.Error;
		}

		/// <summary>
		/// Tests to determine whether the computer (by its computer ID) is on the list of illegal or cloned computers for
		/// a specific product in the product portal. 
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="activationKey">The activation key. For example, 1234-1234-1234-1234</param>
		/// <param name="computerKey">The computer key which uniquely identifies the computer (hardware only)</param>
		/// <param name="computerID">The hardware ID (should be Guid.Empty for licenses generated from the QLM which do not have a Computer ID generation with support for network interface cards.</param>
		/// <param name="computerName">The computer name</param>
		/// <param name="qlmVersion">The QLM version</param>
		/// <param name="autoActivate">Whether to automatically activate with default settings if the computer key matches but the computer ID is different because the hardware has changed (IP address or MAC address changes are ignored)</param>
		/// <param name="computerType">The expected computer type</param>
		/// <param name="_applicationVersion">The version of the product being monitored</param>
		/// <param name="response">The returned response from the web service IsIllegalComputerEx method which converts the NoONE to ReturnStatus.AccessDenied along with a description in ReturnMessage.</param>
		/// <returns>True if the activation key is for a license which is illegal for this computer ID; otherwise false.</returns>
		/// <remarks>
		/// <para>See the QLM web services for requirements for using this method because encryption needs to be used.</para>
		/// <para>On the QLM for continuous verification this method should only be called to report illegal copies. If the state of the license
		/// status information on the QLM server is to be checked, use the IsIllegalComputerEx3/IsIllegalComputerEx method if the QlmAuthorizationService is used or IsIllegalComputerResult/IsIllegalComputerResultEx otherwise.</para>
		/// </remarks>
		public bool IsIllegalComputerEx3(string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName, string qlmVersion, bool autoActivate, EComputerType computerType, string _applicationVersion, out string response)
		{
			response = String.Empty;
			webServiceUrl = CheckWebServiceUrl(webServiceUrl);

			try
			{
				string _activationKey = wsUtils.Encrypt(activationKey, wsUtils.GenerateKey(), encryptionEncoding);
				// An empty argument falls back to the instance's applicationVersion.
				// string.Compare treats null as less than empty, so a null argument is passed on
				// unchanged.
				string _applicationVersion2 = string.Compare(_applicationVersion, string.Empty) == 0 ? applicationVersion : _applicationVersion;
				// None is resolved here, before either branch, so the legacy and current services
				// both receive the same concrete type.
				if (computerType == EComputerType.None)
				{
					//auto
					computerType = this.GetFloatableComputerType();
				}

				if (this.IsLegacyWebService(webServiceUrl))
				{
					response = IsIllegalComputerLegacySrv(webServiceUrl, _activationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, computerType, _applicationVersion2);
				}
				else
				{
					QlmService _service = this.GetWebService(webServiceUrl);
					response = _service.IsIllegalComputerEx3(QlmWebServiceUtils.soapExtension, _activationKey, computerKey, computerID, computerName, qlmVersion, autoActivate, (int)computerType, _applicationVersion2).results;
				}
			}
			catch (WebException ex)
			{
				response = this.GetServiceResponseForWebException(ex, webServiceUrl);
			}

			ILicenseInfo licenseInfo = LicenseInfoFactory.Create();
			string errorMessage = String.Empty;
			bool result = GetLicenseInfo(response, ref licenseInfo, ref errorMessage);

			// NoOne should definitely mean access denied 
			return !result || licenseInfo.ReturnStatus == ReturnStatus.Error;
		}

		/// <summary>
		/// Get the dashboard information
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="recentOrders">The number of recent orders to retrieve</param>
		/// <param name="upcomingRenewals">The number of upcoming renewals to retrieve</param>
		/// <returns>IDashboardInfo</returns>
		public IDashboardInfo GetDashboardInfo(string webServiceUrl, int recentOrders, int upcomingRenewals)
		{
			// An empty filter means the dashboard data is not filtered.
			return GetDashboardInfoEx(webServiceUrl, recentOrders, upcomingRenewals, string.Empty);
		}

		/// <summary>
		/// Gets the dashboard information.
		/// </summary>
		/// <param name="webServiceUrl">The web service URL to access</param>
		/// <param name="recentOrders">The number of recent orders to retrieve</param>
		/// <param name="upcomingRenewals">The number of upcoming renewals to retrieve</param>
		/// <param name="filter">The filter to apply.  Only applicable if called from the admin user. For example, LicenseSubTypeID=1</param>
		/// <returns>IDashboardInfo</returns>
		public IDashboardInfo GetDashboardInfoEx(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter)
		{
			// No request is made here. The DashboardInfo is built with this instance and the
			// parameters, and an empty string is passed as its last argument.
			IDashboardInfo result = new DashboardInfo(this, webServiceUrl, recentOrders, upcomingRenewals, filter, string.Empty);

			return result;
		}
    }
}
