/*
 * Fetches dashboard data and per-license dashboard details from a license web service, logs remote
 * events, and wraps result parsing. Each web call first runs its key input through
 * wsUtils.ApplyFilter. It then calls either a REST endpoint or a SOAP client, chosen by
 * IsRestService on the URL. The returned text is loaded into a fresh info object by
 * QlmWebServiceUtils.ValidateResultText. Both dashboard methods call CreateWebServiceUtils and
 * InitializeWebServiceUtils before filtering so that wsUtils is ready.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using QlmLicenseLib.QlmWebService;

namespace QlmLicenseLib
{
	public partial class QlmLicense : IQlmLicense, IDisposable
	{
		#region Interface methods

		/// <summary>
		/// On SOAP this tries GetDashboardInfoEx and falls back to GetDashboardInfo, which takes no
		/// affiliate ID, in three cases: a settings-error status, an AggregateException with the
		/// matching HResult, or a typed fault. The caller always gets a new DashboardInfo filled
		/// from whatever text was obtained, which is empty when no branch set it.
		/// </summary>
		public IDashboardInfo GetDashboardInfoEx2(string webServiceUrl, int recentOrders, int upcomingRenewals, string filter, string affiliateID)
		{
			CreateWebServiceUtils();

			InitializeWebServiceUtils(webServiceUrl);

			var resultText = string.Empty;

			try
			{
				var filteredParameters = wsUtils.ApplyFilter(filter, wsUtils.GetAssemblyFilter(), encryptionEncoding);

				if (IsRestService(webServiceUrl))
				{
					resultText = GetDashboardInfoExRest(GetRestServiceUrl(webServiceUrl), filteredParameters, recentOrders, upcomingRenewals, affiliateID);
				}
				else
				{
					var qlm = QlmWebServiceUtils.GetService(this, webServiceUrl, QlmWebServiceUtils.GetBinding(this), enableSoapExtension);
					try
					{
						resultText = qlm.GetDashboardInfoEx(QlmWebServiceUtils.soapExtension, filteredParameters, recentOrders, upcomingRenewals, affiliateID).Result.result;

						// On the settings status the call is retried with an empty filter input
						// and the product/user/platform filter. Any error in that retry is
						// swallowed, so resultText keeps the status text.
						bool isLicenseManagerSettingsError = string.Equals(resultText, QlmStatus.QlmLicenseLibSettings);
						if (isLicenseManagerSettingsError)
						{
							try
							{
								filteredParameters = wsUtils.ApplyFilter(string.Empty, wsUtils.GetAssemblyFilterProductUserPlatform(), encryptionEncoding);
								resultText = qlm.GetDashboardInfo(QlmWebServiceUtils.soapExtension, filteredParameters, recentOrders, upcomingRenewals).Result.result;
							}
							catch
							{
							}
						}
					}
					catch (AggregateException e)
					{
						// Only this HResult triggers a retry; any other AggregateException leaves
						// resultText empty. The retry call here has no catch of its own.
						var DidTimeoutOccur = (e.HResult == unchecked((int)0x80131500));
						if(DidTimeoutOccur)
						{
							resultText = qlm.GetDashboardInfo(QlmWebServiceUtils.soapExtension, filteredParameters, recentOrders, upcomingRenewals).Result.result;
						}
					}
					catch (System.ServiceModel.FaultException<QlmAspService.GetDashboardInfoExRequest>)
					{
						try
						{
							resultText = qlm.GetDashboardInfo(QlmWebServiceUtils.soapExtension, filteredParameters, recentOrders, upcomingRenewals).Result.result;
						}
						catch
						{
						}
					}
				}
			}
			catch (WebException e)
			{
				resultText = HandleWebServiceException(DefaultErrorHandling, e, webServiceUrl);
			}

			IDashboardInfo dashboardInfo = new DashboardInfo();
			var xmlResult = string.Empty;

			QlmWebServiceUtils.ValidateResultText(dashboardInfo, resultText, ref xmlResult);

			return dashboardInfo;
		}

		/// <summary>
		/// Any exception marks the license invalid before validation. A non-Web exception leaves
		/// resultText empty, and ValidateResultText still runs on it.
		/// </summary>
		public IDashboardLicenseInfo GetDashboardLicenseInfo(string webServiceUrl, string activationKey, string computerKey, string computerID)
		{
			var info = new DashboardLicenseInfo();
			var resultText = string.Empty;

			CreateWebServiceUtils();
			InitializeWebServiceUtils(webServiceUrl);
			try
			{
				var filteredParameters = wsUtils.ApplyFilter(activationKey, wsUtils.GetAssemblyFilterProductUserPlatform(), encryptionEncoding);

				if (IsRestService(webServiceUrl))
				{
					resultText = GetDashboardLicenseInfoRest(GetRestServiceUrl(webServiceUrl), filteredParameters, computerKey, computerID);
				}
				else
				{
					var qlm = QlmWebServiceUtils.GetService(this, webServiceUrl, QlmWebServiceUtils.GetBinding(this), enableSoapExtension);
					resultText = qlm.GetDashboardLicenseInfo(QlmWebServiceUtils.soapExtension, filteredParameters, computerKey, computerID).Result.result;
				}
			}
			catch (WebException e)
			{
				resultText = HandleWebServiceException(DefaultErrorHandling, e, webServiceUrl);
				info.IsLicenseValid = false;
			}
			catch (Exception)
			{
				info.IsLicenseValid = false;
			}

			var xmlResult = string.Empty;
			QlmWebServiceUtils.ValidateResultText(info, resultText, ref xmlResult);

			return info;
		}

		/// <summary>
		/// Uses wsUtils without creating it, so an earlier call must have set it up. WebExceptions
		/// are ignored and the method returns true; other exceptions propagate. The event type is
		/// cast to int for REST and to the service enum for SOAP.
		/// </summary>
		public bool LogEvent(string webServiceUrl, string source, int eventID, QlmEventType type, string category, string details)
		{
			{
				try
				{
					var filteredParameters = wsUtils.ApplyFilter(source, wsUtils.GetAssemblyFilter(), encryptionEncoding);

					if (IsRestService(webServiceUrl))
					{
						LogEventRest(GetRestServiceUrl(webServiceUrl), filteredParameters, eventID, (int)type, category, details);
					}
					else
					{
						var qlm = QlmWebServiceUtils.GetService(this, webServiceUrl, QlmWebServiceUtils.GetBinding(this), enableSoapExtension);
						var resultText = qlm.RemoteLogEvent(QlmWebServiceUtils.soapExtension, filteredParameters, eventID, (QlmAspService.QlmEventType)type, category, details).Result;
					}
				}
				catch (WebException)
				{
				}
			}

			return true;
		}

		public bool ParseResultsEx(string results, ILicenseInfo licenseInfo, ref string message)
		{
			return ParseResults(results, ref licenseInfo, ref message);
		}

		/// <summary>
		/// The boolean from ParseResults is dropped, so callers learn of failure only through
		/// message or the contents of licenseInfo.
		/// </summary>
		public ILicenseInfo ParseResultsEx2(string results, ref string message)
		{
			ILicenseInfo licenseInfo = new LicenseInfo();

			ParseResults(results, ref licenseInfo, ref message);

			return licenseInfo;
		}

		#endregion
	}
}
