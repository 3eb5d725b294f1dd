/*
 * Provides shared logging, audit and menu helpers for the portal page component. One QlmPortalApp
 * instance is created lazily and shared by all component instances through the static CurrentApp
 * field. The static LogEvent overloads use that shared instance, while the instance helpers go
 * through PortalApp. Page actions call these helpers to record exports, show the restore-layout
 * prompt and list the menu page names.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using DevExpress.Blazor;
using QlmPortalNetCore.Services;
using System;
using System.Collections.Generic;

namespace QlmPortalNetCore.Components.Pages
{
	public partial class QlmPortal : ComponentBase, IAsyncDisposable
	{
		#region private methods

		/// <summary>
		/// Uses double-checked locking: the first null test skips the lock once an app exists, and
		/// the second test under SyncLock stops a thread that waited on the lock from replacing an
		/// instance another thread has just created.
		/// </summary>
		static private QlmPortalApp GetOrCreateApp()
		{
			if (CurrentApp == null)
			{
				lock (SyncLock)
				{
					if (CurrentApp == null)
					{
						CurrentApp = new QlmPortalApp();
					}
				}
			}
			return CurrentApp;
		}

		/// <summary>
		/// Returns this component's PortalApp field, not the static CurrentApp used by the logging
		/// overloads.
		/// </summary>
		internal QlmPortalApp GetPortalApp()
		{
			return PortalApp;
		}

		#endregion

		/// <summary>
		/// This overload and the next differ only in which EventType enum they accept. When
		/// IsDebugMode is set, the event is written to debug output first, and then it is always
		/// forwarded to the shared app, which is created if needed.
		/// </summary>
		public static void LogEvent(string source, int eventID, QlmServerUtils.QlmApp.EventType type, string category, string user, string details)
		{
			if (IsDebugMode)
				WriteDebugEvent(details, type, eventID);
			GetOrCreateApp().LogEvent(source, eventID, type, category, user, details);
		}

		public static void LogEvent(string source, int eventID, QlmPortalApp.EventType type, string category, string user, string details)
		{
			if (IsDebugMode)
				WriteDebugEvent(details, type, eventID);
			GetOrCreateApp().LogEvent(source, eventID, type, category, user, details);
		}

		private void ApplyRestoreLayout()
		{
			// The flag is set before StateHasChanged so the re-render shows the restore-layout
			// prompt.
			ShowRestoreLayout = true;
			// Logged with Error severity and an empty user name.
			LogEvent(QlmLogEvent.PortalLogSrc, 291, QlmServerUtils.QlmApp.EventType.Error,
			QlmLogEvent.AppLoadAppLogEventMsg, "", QlmPortalSession.kBrowserMsg);
			StateHasChanged();
		}

		private void AddExportAuditTrail(string exportFormat)
		{
			// Stays empty when there is no current query. For example, exporting "xlsx" with no
			// query gives "Exported xlsx as ", and with a query named "Sales" gives "Exported xlsx
			// as Sales".
			string qryInfo = string.Empty;
			if (GetPortalApp().CurrentQuery != null)
			{
				qryInfo = GetPortalApp().CurrentQuery.Name;
			}
			// The user name is null when the session or its profile is missing.
			GetPortalApp().AuditTrailMgr.AddAuditTrailRecord((int)(QlmDataLib.ProfileActivityLogs.EventType.Export),
			QlmDataLib.ProfileActivityLogs.Category.DASHBOARD, string.Format("Exported {0} as {1}",
			exportFormat, qryInfo), PortalSession?.UserProfile?.UserName);
		}

		private List<string> GetMenuNames()
		{
			// Builds a new list on each call, so callers can change it without affecting later
			// calls.
			return new List<string>()
			{
				AAppPortalPages.kQlmPortal,
				AAppPortalPages.kQlmReports,
				AAppPortalPages.kQlmLicenses,
				AAppPortalPages.kQlmMaintenance,
				AAppPortalPages.kQlmSnmpDevices,
				AAppPortalPages.kQlmNetworkDevices,
				AAppPortalPages.kQlmMobileDevices,
				AAppPortalPages.kQlmBusinessUnits,
				AAppPortalPages.kQlmAssets,
				AAppPortalPages.kQlmProducts,
				AAppPortalPages.kQlmVendors,
				AAppPortalPages.kQlmLicenseRequests,
				AAppPortalPages.kQlmDeployments,
				AAppPortalPages.kQlmDeploymentHosts,
				AAppPortalPages.kQlmStores,
				AAppPortalPages.kQlmRedeploys,
				AAppPortalPages.kQlmKeyStore,
				AAppPortalPages.kQlmOverReps,
				AAppPortalPages.kQlmImportHistory,
				AAppPortalPages.kQlmImportScheduler,
				AAppPortalPages.kQlmFreeAssociation,
				AAppPortalPages.kQlmAlertManager,
				AAppPortalPages.kQlmSubscriptions,
				AAppPortalPages.kQlmUsers,
				AAppPortalPages.kQlmUserRoles,
				AAppPortalPages.kQlmProfileActivityLogs,
				AAppPortalPages.kQlmApiLog,
				AAppPortalPages.kQlmSyncLog,
				AAppPortalPages.kQlmWebLog,
				AAppPortalPages.kQlmSettingsAdmin,
				AAppPortalPages.kQlmCompanies,
				AAppPortalPages.kQlmSearch,
				AAppPortalPages.kQlmMyContracts,
				AAppPortalPages.kQlmContracts,
				AAppPortalPages.kQlmContractForm,
				AAppPortalPages.kQlmMyAssets,
				AAppPortalPages.kQlmMyLicenses,
				AAppPortalPages.kQlmMyMobileDevices,
				AAppPortalPages.kQlmMyNetworkDevices,
				AAppPortalPages.kQlmMySnmpDevices,
				AAppPortalPages.kQlmMyVendors,
				AAppPortalPages.kQlmMyDevices,
				AAppPortalPages.kQlmLicenseRequestForm,
				AAppPortalPages.kQlmMyLicenseRequests,
				AAppPortalPages.kQlmMyContractBalances,
				AAppPortalPages.kQlmMyMaintenance,
				AAppPortalPages.kQlmDealerDashboard,
				AAppPortalPages.kQlmDealerCustomers,
				AAppPortalPages.kQlmDealerLicenses,
				AAppPortalPages.kQlmDealerMaintenance,
				AAppPortalPages.kQlmDealerOrders,
				AAppPortalPages.kQlmDealerUsers,
				AAppPortalPages.kQlmDealerXFactor,
				AAppPortalPages.kQlmSalesPlayStats,
				AAppPortalPages.kQlmBetaSurvey,
			};
		}
	}
}
