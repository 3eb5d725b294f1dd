/*
 * Serves HTTP endpoints of a licensing service: it computes a maintenance expiry from stored
 * renewal dates, adds an email address to a mailing list, reports a configured service URL, and
 * creates or updates a customer record through a commerce provider. Each handler reads
 * query-string values from the request held in the QlmContext, logs an entering event and an
 * exiting event, and writes its reply with HttpContextWrite or through the provider's result
 * writer. The UpdateUserInformation overloads all pass down to the four-argument version. That
 * version runs a fixed chain of checks before it adds the user. Most failures are logged rather
 * than passed on; CalculateMaintenanceExpiry is the one that rethrows.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.IO.Compression;
using System.Data.Common;
using System.Data.OleDb;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using QlmServerHelper;
using QlmDataLib;
using QlmServices;
using QlmSyncManager;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;
using Brilanor;
using QlmWebService;
using QlmWebService.Properties;
using IsUtils;
using IsUtilsNet;
using QlmServerUtils;
using QlmLicenseLib;
using QlmWebHelpers;
using QlmAddOnFilter;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;


namespace QlmRestService
{
	public partial class QlmLicenseServiceRest
	{
		/// <summary>
		/// Loads the maintenance-plan rows for the activation key and returns a renewal date plus
		/// maintDuration days. Every row overwrites rDate, so the last row decides the result. When
		/// no rows are found, it writes an error to the response and returns DateTime.MinValue,
		/// which callers must treat as "no result".
		/// </summary>
		private static DateTime CalculateMaintenanceExpiry(QlmContext qlmContext, string activationKey, int maintDuration)
		{
			DateTime rDate = DateTime.MinValue;
			LicenseKeysTableAdapter ta = null;
			LicenseKeysDs.LicenseKeysDataTable dt = null;
			DateTime maintRevDate;
			HttpContext context = qlmContext.HttpContext;

			ta = new LicenseKeysTableAdapter();
			// The adapter's connection string has to be set before the query runs, or the query
			// would use the adapter's default connection.
			QlmDatabaseUtilities.SetConnectionString(ta.Connection, GetConnectionString());
			dt = ta.GetMaintenancePlanData(activationKey);
			if (dt == null || dt.Count <= 0)
			{
				string err = string.Format(GetResource("Web_UnknownActivationKeyError"), activationKey);

				HttpContextWrite(context, err);
				LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 25, QlmEventType.Error,
					"Analytics", string.Empty, err);
				return DateTime.MinValue;
			}
			DateTime now = System.DateTime.Now;
			// The grace cut-off is now minus the configured grace-period days. With a 30-day grace
			// period, a renewal 31 days ago is earlier than gDate and is rejected, while one 29
			// days ago is accepted.
			DateTime gDate = now.AddDays(-GetServerProperty(qlmContext, "maintenancePlanGracePeriod", QlmWebService.Properties.Settings.Default.maintenancePlanGracePeriod));
			maintRevDate = DateTime.Now;

			foreach (LicenseKeysDs.LicenseKeysRow dr in dt)
			{
				try
				{
					LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 2510, QlmEventType.Information,
						"Analytics", string.Empty, string.Format("now:{0}, maintDuration:{1}", dr["RecordEditDate"], maintDuration));
					// A null renewal date is only logged, so maintRevDate keeps its earlier value:
					// the current time for the first row, or the previous row's renewal date.
					if (dr.IsMaintenanceRenewalDateNull())
						LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 2515, QlmEventType.Information,
							"Analytics", string.Empty, "MaintenanceRenewalDate is not defined");
					else if (dr.MaintenanceRenewalDate.CompareTo(gDate) < 0)
					{
						LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 2520, QlmEventType.Information,
							"Analytics", string.Empty, string.Format("grace Date is {0}", gDate));
						// This exception reaches the outer catch, which logs it and rethrows it to
						// the caller, so an expired plan never returns MinValue.
						throw new Exception(string.Format(GetResource("Web_MaintenancePlanHasExpiredError"), dr.MaintenanceRenewalDate));
					}
					else
					{
						try
						{
							maintRevDate = dr.MaintenanceRenewalDate;
							LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 2525, QlmEventType.Information,
								"Analytics", string.Empty, string.Format("maintRevDate is {0}", maintRevDate));
						}
						catch (Exception e2)
						{
							LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 2505, QlmEventType.Warning,
								"Analytics", string.Empty, e2.ToString());
							maintRevDate = DateTime.Now;
						}
					}
					// For example, with maintDuration 365 and a renewal date 10 days ahead, the
					// result is 375 days from now.
					rDate = maintRevDate.AddDays(maintDuration);
					LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 9435, QlmEventType.Information,
						"Analytics", string.Empty, string.Format("Exiting with date {0}", rDate));
				}
				catch (Exception e)
				{
					LogEvent(qlmContext, "QlmLicenseServiceRest.GetMaintenancePlanExpirationDate", 2505, QlmEventType.Warning,
						"Analytics", string.Empty, e.ToString());
					throw e;
				}
			}
			return rDate;
		}

		/// <summary>
		/// Reads Email and removes its spaces, then subscribes the address and writes the reply. An
		/// empty address returns without writing anything to the response.
		/// </summary>
		public static void SubscribeToMailListHttp(QlmContext qlmContext)
		{
			string email;
			string encEmail;
			bool addToList;
			bool addToAnnounceList;
			string forCrm;
			QlmLicenseLib.ILicenseInfo li;
			QlmLicenseLib.QlmLicense license;
			string strResult;
			HttpContext context = qlmContext.HttpContext;
			string response = string.Empty;

			try
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.SubscribeToMailListHttp", 665, QlmEventType.Information,
					"Analytics", string.Empty, "Entering");
				LogContextData(qlmContext);

				email = RequestQueryString(context.Request, "Email");
				email = email.RemoveAll(" ");
				if (string.IsNullOrEmpty(email))
				{
					LogEvent(qlmContext, "QlmLicenseServiceRest.SubscribeToMailListHttp", 135, QlmEventType.Error,
						"Analytics", string.Empty, "[Email] cannot be empty!");
					return;
				}

				encEmail = RequestQueryString(context.Request, "addToList");
				// A missing addToList value defaults to false before it is converted.
				if (string.IsNullOrEmpty(encEmail)) encEmail = "false";
				addToList = (bool)IsBool.ConvertToIsBool(encEmail);

				// The address is encrypted with the communication key when the server encrypts its
				// arguments, as SubscribeToMailList reads it.
				encEmail = QlmWebService.Properties.Settings.Default.encryptArgs ? QlmApp.EncryptData(email, GetCommunicationEncryptionKey()) : email;
				SubscribeToMailList(qlmContext, encEmail, addToList, out response);

				addToAnnounceList = false;
				forCrm = RequestQueryString(context.Request, "forCrm");
				// A non-empty forCrm value decides whether the raw reply is parsed before it is
				// written.
				if (!string.IsNullOrEmpty(forCrm)) addToAnnounceList = (bool)IsBool.ConvertToIsBool(forCrm);

				if (addToAnnounceList)
				{
					license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
					li = new LicenseInfo();
					strResult = string.Empty;
					// ParseResults turns the subscription reply into strResult, which is written
					// instead of the raw reply.
					license.ParseResults(response, ref li, ref strResult);
					HttpContextWrite(context, strResult);
				}
				else HttpContextWrite(context, response);
			}
			catch (Exception e)
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.SubscribeToMailListHttp", 140, QlmEventType.Error,
					"Analytics", string.Empty, e.ToString());
			}
			finally
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.SubscribeToMailListHttp", 670, QlmEventType.Information,
					"Analytics", string.Empty, "Exiting");
			}
		}

		/// <summary>
		/// Looks up the serviceFullUrl property for the given service name and writes a plain-text
		/// sentence with the result. An empty serviceName is logged and gets no reply.
		/// </summary>
		public static void GetUrlForServiceHttp(QlmContext qlmContext)
		{
			string serviceName;
			string url;
			HttpContext context = qlmContext.HttpContext;
			string response = string.Empty;

			try
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.GetUrlForServiceHttp", 11235, QlmEventType.Information,
					"ManagementConsole", string.Empty, "Entering");

				LogContextData(qlmContext);

				serviceName = RequestQueryString(context.Request, "serviceName");
				serviceName = serviceName.RemoveAll(" ");
				if (string.IsNullOrEmpty(serviceName))
				{
					LogEvent(qlmContext, "QlmLicenseServiceRest.GetUrlForServiceHttp", 11236, QlmEventType.Error,
						"ManagementConsole", string.Empty, "serviceName cannot be empty");
					return;
				}

				url = GetServerProperty(qlmContext, "serviceFullUrl", serviceName, string.Empty);
				if (string.IsNullOrEmpty(url)) response = "The service URL could not be found.";
				else response = "The service URL is " + url + ".";

				HttpContextWrite(context, response);
			}
			catch (Exception e)
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.GetUrlForServiceHttp", 11240, QlmEventType.Error,
					"ManagementConsole", string.Empty, e.ToString());
			}
			finally
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.GetUrlForServiceHttp", 11245, QlmEventType.Information,
					"ManagementConsole", string.Empty, "Exiting");
			}
		}

		/// <summary>
		/// With a null provider, the four-argument version builds one from the commerceProvider
		/// query value. With a null collection, only the URL parameters are used.
		/// </summary>
		public static void UpdateUserInformation(QlmContext qlmContext)
		{
			UpdateUserInformation(qlmContext, null, true);
		}

		public static void UpdateUserInformation(QlmContext qlmContext, bool writeResponse)
		{
			UpdateUserInformation(qlmContext, null, writeResponse);
		}

		public static void UpdateUserInformation(QlmContext qlmContext, ECommerceProvider ep, bool writeResponse)
		{
			UpdateUserInformation(qlmContext, ep, null, writeResponse);
		}

		/// <summary>
		/// Runs these steps in order: license check, feature switch, caller address check, provider
		/// setup and authentication, an optional HMAC check, and an extension-license check. It
		/// then adds or updates the user and can link a user name to a license.
		/// </summary>
		public static void UpdateUserInformation(QlmContext qlmContext, ECommerceProvider ep, System.Collections.Specialized.NameValueCollection nvc, bool writeResponse)
		{
			string reply = string.Empty;

			// A failed license check returns before any result element is started, so nothing is
			// written.
			if (CheckLicense(null, out reply) == false)
			{
				return;
			}

			IsResult ir = new IsResult();
			// The result starts flagged as having errors.
			ir.HasErrors = true;
			HttpContext context = QlmContext.GetCurrentContext(qlmContext);
			HttpResponse response = context.Response;

			try
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateUserInformation", 1400, QlmEventType.Information,
					"Analytics", string.Empty, "Entering");
				LogContextData(qlmContext);
				ir.WriteStartElement("UpdateUserInformationResult");

				// The early returns inside the try still run the finally block, which closes the
				// result element. Before the provider exists, errors (codes 7 and 3) are written
				// straight to ir.
				if (GetServerProperty(qlmContext, "isHostAddUserEnabled", true) == false)
				{
					ir.WriteError("This feature is not available on this service", 7);
					return;
				}

				string ipAddr;
				if (IsCallerAllowed(qlmContext, GetRemoteIpAddress(qlmContext), "Analytics", "UpdateUserInformation", "Http", out ipAddr) == false)
				{
					ir.WriteError(ipAddr, 3);
					return;
				}

				string powerData = string.Empty;
				// ParseUrl collects the request parameters and uses the configured date format.
				// Entries from nvc are merged in afterwards.
				Hashtable powerParams = QlmProvider.ParseUrl(context, GetServerProperty(qlmContext, "dateFormat", QlmWebService.Properties.Settings.Default.dateFormat), ref powerData);

				if (nvc != null) QlmProvider.TransferNvcToHashtable(nvc, powerParams);

				string commerceProvider = RequestQueryString(context.Request, "commerceProvider");
				if (string.IsNullOrEmpty(commerceProvider))
				{
					// With no commerceProvider in the query, the configured default provider is
					// used and logged.
					commerceProvider = GetDefaultCommerceProvider(qlmContext);
					LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateUserInformation", 1486, QlmEventType.Information,
						"Analytics", string.Empty, "from config file, commerceProvider is " + commerceProvider);
				}
				else
					LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateUserInformation", 1487, QlmEventType.Information,
						"Analytics", string.Empty, "from query string, commerceProvider is " + commerceProvider);

				if (ep == null)
				{
					QlmProviderCreator pc = new QlmProviderCreator();
					ep = pc.GetECommerceProvider(qlmContext, context, commerceProvider, QlmWebService.Global.RefreshExtensions);
				}

				string authenticationToken = RequestQueryString(context.Request, "authenticationToken");
				// The provider is attached to ir and given WriteResponse before authentication, so
				// that its errors go into the same result.
				ep.HttpApiVersion = GetHttpApiVersion(qlmContext);
				ep.WriteStart(ECommerceProvider.EWriteType.UpdateUserInformation);
				ep.SetResultWriter(ir);
				ep.WriteResponse = writeResponse;
				reply = string.Empty;

				if (ep.AuthenticateUser(ref reply) == false)
				{
					ep.WriteError(reply, 8);
					LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateUserInformation", 1405, QlmEventType.Error,
						"Analytics", string.Empty, reply);
					return;
				}

				string badRequestMsg;
				// The HMAC signature is checked only when the Analytics method group is listed.
				if (IsMethodListed(qlmContext, "Analytics"))
				{
					if (ValidateHmacRequest(qlmContext, ep, out badRequestMsg) == false)
					{
						ep.WriteError(badRequestMsg, 8);
						LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateUserInformation", 11030, QlmEventType.Error,
							"Analytics", string.Empty, badRequestMsg);
						return;
					}
				}

				string offeringFullName;
				// On failure, offeringFullName holds the message. Throwing it sends control to the
				// catch block, which reports it through the provider.
				if (ValidateQlmExtensionLicenseInHttpMethod(qlmContext, ep, context, commerceProvider, out offeringFullName) == false)
					throw new System.Exception(offeringFullName);

				// An enabled affiliate program gives -2, otherwise -1.
				int affiliateId = (GetServerProperty(qlmContext, "enableAffiliateProgram", true) ? -2 : -1);
				bool allowCustomerInfoOverwrite = GetServerProperty(qlmContext, "allowCustomerInfoOverwrite", true);
				string encStr = string.Empty;
				bool addedNewUser = false;

				// Country, State and City come from the parsed parameters and default to empty
				// strings. They are passed alongside the provider's own customer fields.
				string country = string.Empty;
				if (powerParams.ContainsKey("Country"))
					country = powerParams["Country"].ToString();
				string state = string.Empty;
				if (powerParams.ContainsKey("State"))
					state = powerParams["State"].ToString();
				string city = string.Empty;
				if (powerParams.ContainsKey("City"))
					city = powerParams["City"].ToString();

				QlmCustomerInfo ci = new QlmCustomerInfo(ep.CustomerName, ep.CustomerEmail,
					ep.CustomerPhone, string.Empty, string.Empty, ep.CustomerCompany, ep.CustomerAddress1, ep.CustomerAddress2,
					ep.CustomerState, ep.CustomerCountry, ep.CustomerIP, ep.CustomerZip, ep.CustomerCity, ep.CustomerNotes,
					ep.AffiliateID, QlmLicense.VersionLteTrial, true, ep.PrivacyConsent,
					affiliateId, string.Empty, country, state, city);

				// AddNewUser returns the user id, records in ir whether a user was added, and
				// respects the overwrite setting.
				int userId = AddNewUser(qlmContext, ci, authenticationToken, allowCustomerInfoOverwrite, false, ir, out addedNewUser, out encStr);

				string userName = RequestQueryString(context.Request, "userName");
				// Any %20 left in the value becomes a real space, so "a%20b" is matched as "a b".
				userName = QlmRegEx.ReplaceAll(userName, "%20", " ");
				if (string.IsNullOrEmpty(userName) == false)
				{
					LicenseKeysTableAdapter ta = new LicenseKeysTableAdapter();
					QlmDatabaseUtilities.SetConnectionString(ta.Connection, GetConnectionString());
					int r2 = ta.AssociateUserToLicense(userId, userName);
					// A result of zero means no row was linked. Error code 200 is written, but the
					// method still runs to its finally block.
					if (r2 == 0)
						ep.WriteError(string.Format("Associating userID_{0} with {1} failed", userId, userName), 200);
				}
			}
			catch (Exception e)
			{
				LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateUserInformation", 1410, QlmEventType.Error,
					"Analytics", string.Empty, e.ToString());
				// Errors go through the provider when one exists; otherwise the raw exception text
				// is written to the response.
				if (ep != null) ep.WriteError(e, "Analytics");
				else HttpContextWrite(context, e.ToString());
			}
			finally
			{
				// Closes the result element and ends the provider output on every path inside the
				// try, early returns included.
				ir.WriteFullEndElement();
				if (ep != null) ep.WriteEnd();
				LogEvent(qlmContext, "QlmLicenseServiceRest.UpdateUserInformation", 1415, QlmEventType.Information,
					"Analytics", string.Empty, "Exiting");
			}
		}
	}
}
