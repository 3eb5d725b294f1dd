/*
 * Serves license revocation and the latest-version and eligible-version lookups for the HTTP, REST
 * and SOAP entry points. HTTP handlers read and check query-string values, then call a wrapper
 * method. The wrapper opens an XML element on an IsResult, calls CheckLicense, and hands the same
 * IsResult to an underscore-prefixed worker that writes results or errors into it. The wrapper's
 * finally block closes the element and turns the document into the returned string.
 * RevokeLicenseByKeys and _GetLatestEligibleVersion each create their own LicenseKeysTableAdapter
 * and set its connection string from GetConnectionString before querying.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Xml.Serialization;

using Brilanor;
using QlmServerUtils;
using System.Security;
using QlmRestService;
using QlmRestService.Api;
using QlmWebService.Model;
using QlmServerHelper;
using Microsoft.AspNetCore.Http;
using QlmLicenseLib;
using CalneLio;
using CalneLio.LicenseKeysDsTableAdapters;
using static CalneLio.LicenseKeysDs;

namespace QlmRestService
{
	public partial class QlmLicenseServiceRest 
	{
		/// <summary>
		/// Revokes license rows when revoke is true and re-enables them when it is false. It
		/// returns true when the chosen update reports at least one affected row, and result gets a
		/// localized success or not-found message either way. A non-empty activation key decides
		/// alone: order and receipt IDs are then never tried, even when the key matches nothing.
		/// </summary>
		private static bool RevokeLicenseByKeys(QlmServerHelper.QlmContext qlmContext, string orderID, string receiptID, string activationKey, bool revoke, out string result)
		{
			LicenseKeysTableAdapter licensekeysAdapter = null;
			var ret = 0;
			var success = false;

			result = string.Empty;
			LogEvent(qlmContext, string.Empty, 9195, QlmEventType.Information, string.Empty, string.Empty, $"Activation key {activationKey}, order ID {orderID}, receipt ID {receiptID}");
			licensekeysAdapter = new LicenseKeysTableAdapter();
			QlmDbUtils.SetConnectionString(licensekeysAdapter.Connection, GetConnectionString());
			// -1 marks that no update was attempted, so with an empty activation key and an empty
			// order ID the ret <= 0 test still falls through to the receipt ID.
			ret = -1;

			if (!string.IsNullOrEmpty(activationKey))
			{
				ret = licensekeysAdapter.RevokeLicense(revoke, DateTime.UtcNow, activationKey);
			}
			else
			{
				if (!string.IsNullOrEmpty(orderID))
				{
					LogEvent(qlmContext, string.Empty, 2010, QlmEventType.Information, string.Empty, string.Empty, $"order ID {orderID}");
					ret = licensekeysAdapter.RevokeLicenseByOrderID(revoke, DateTime.UtcNow, orderID);
				}
				// Receipt ID is the fallback. For example, order "O1" matching no rows gives ret
				// 0, so a non-empty receipt ID is tried next; if that updates 2 rows, ret is 2 and
				// the call succeeds.
				if (ret <= 0)
				{
					if (!string.IsNullOrEmpty(receiptID))
					{
						LogEvent(qlmContext, string.Empty, 2011, QlmEventType.Information, string.Empty, string.Empty, $"receipt ID {receiptID}");
						ret = licensekeysAdapter.RevokeLicenseBySubscriptionID(revoke, DateTime.UtcNow, receiptID);
					}
				}
			}
			// Only a positive affected-row count counts as success; 0 and -1 both take the
			// not-found branch.
			if (ret > 0)
			{
				// The message is formatted with activationKey whichever path found the rows.
				result = revoke ?
					string.Format(GetResource("Resources.LicenseSuccessfullyRevoked"), activationKey) :
					string.Format(GetResource("Resources.LicenseSuccessfullyReenabled"), activationKey);
				LogEvent(qlmContext, string.Empty, 2013, QlmEventType.Information, string.Empty, string.Empty, $"Revoke {revoke}, receipt ID {receiptID}");
				// The audit entry records the message and the calling user under the
				// Server_License_Revoked identifier for both revoke and re-enable.
				WriteAuditTrail(qlmContext, result, GetCallingUser(qlmContext), QlmAuditTrailMgr.EAuditTrailIdentifier.Server_License_Revoked);

				success = true;
			}
			else
			{
				LogEvent(qlmContext, string.Empty, 2012, QlmEventType.Error, string.Empty, string.Empty, $"Could not find license with receipt ID {receiptID}");
				result = string.Format(GetResource("Resources.CouldNotFindLicense"));
			}

			return success;
		}

		/// <summary>
		/// Handles the HTTP form of the latest-version lookup. It reads wsProductId, wsMajorVersion
		/// and wsMinorVersion from the query string, passes them to GetLatestVersion, and
		/// optionally writes the XML to the response. Failures are logged rather than rethrown.
		/// </summary>
		public static string GetLatestVersionHttp(QlmContext qlmContext, bool writeResponse)
		{
			var result = "";
			var httpContext = qlmContext.HttpContext;
			var ProductID = -1;
			var MajorVersion = -1;
			var MinorVersion = -1;
			var qs = "";
			var wsProductId = "";
			var wsMinorVersion = "";
			var wsMajorVersion = "";

			try
			{
				LogEvent(qlmContext, string.Empty, 615, QlmEventType.Information, string.Empty, string.Empty, $"");
				LogContextData(qlmContext);
				// The service is gated by the enableGetLatestVersionHttp server property, with the
				// application setting of the same name passed alongside.
				if (!GetServerProperty(qlmContext, "enableGetLatestVersionHttp", QlmWebService.Properties.Settings.Default.enableGetLatestVersionHttp))
				{
					throw new Exception("Service disabled.");
				}
				qs = string.Empty;
				wsProductId = RequestQueryString(httpContext.Request, "wsProductId");
				// A missing parameter throws with only the parameter name as its message, and that
				// message reaches only the log. int.Parse throws for text such as "1.2" or an
				// out-of-range number, and that exception is handled the same way.
				if (string.IsNullOrEmpty(wsProductId)) throw new Exception("wsProductId");
				ProductID = int.Parse(wsProductId);
				wsMajorVersion = RequestQueryString(httpContext.Request, "wsMajorVersion");
				if (string.IsNullOrEmpty(wsMajorVersion)) throw new Exception("wsMajorVersion");
				MajorVersion = int.Parse(wsMajorVersion);
				wsMinorVersion = RequestQueryString(httpContext.Request, "wsMinorVersion");
				if (string.IsNullOrEmpty(wsMinorVersion)) throw new Exception("wsMinorVersion");
				MinorVersion = int.Parse(wsMinorVersion);
				// result is assigned only from here, so any exception before this line returns an
				// empty string.
				GetLatestVersion(qlmContext, ProductID, MajorVersion, MinorVersion, out result);
				if (writeResponse)
				{
					// When writeResponse is false, the caller gets the XML only as the return
					// value.
					HttpContextWrite(httpContext, result);
				}
			}
			catch (Exception ex)
			{
				// Event 155 records the full exception; this method sends the client no error
				// document.
				LogEvent(qlmContext, string.Empty, 155, QlmEventType.Error, string.Empty, string.Empty, ex.ToString());
			}
			finally
			{
				LogEvent(qlmContext, string.Empty, 620, QlmEventType.Information, string.Empty, string.Empty, $"Leave Get-LatestVersionHttp/");
			}
			return result;
		}

		/// <summary>
		/// Same flow as GetLatestVersionHttp but for the maintenance-aware lookup. It is gated by
		/// the same enableGetLatestVersionHttp property, so switching that property off disables
		/// both.
		/// </summary>
		public static string GetLatestEligibleVersionHttp(QlmContext qlmContext, bool writeResponse)
		{
			var result = "";
			var httpContext = qlmContext.HttpContext;
			var ProductID = -1;
			var MajorVersion = -1;
			var MinorVersion = -1;
			var wsActivationKey = "";
			var wsComputerKey = "";
			var wsProductId = "";
			var wsMinorVersion = "";
			var wsMajorVersion = "";

			try
			{
				LogEvent(qlmContext, string.Empty, 11250, QlmEventType.Information, string.Empty, string.Empty, $"");
				LogContextData(qlmContext);
				if (!GetServerProperty(qlmContext, "enableGetLatestVersionHttp", QlmWebService.Properties.Settings.Default.enableGetLatestVersionHttp))
				{
					throw new Exception("Service disabled.");
				}
				wsActivationKey = RequestQueryString(httpContext.Request, "wsActivationKey");
				wsComputerKey = RequestQueryString(httpContext.Request, "wsComputerKey");
				// At least one of the two keys must be present, and either alone is enough; for
				// example, only wsComputerKey passes. The exception names wsActivationKey even
				// when both keys are missing.
				if (string.IsNullOrEmpty(wsActivationKey))
				{
					if (string.IsNullOrEmpty(wsComputerKey)) throw new Exception("wsActivationKey");
				}
				wsProductId = RequestQueryString(httpContext.Request, "wsProductId");
				if (string.IsNullOrEmpty(wsProductId)) throw new Exception("wsProductId");
				ProductID = int.Parse(wsProductId);
				wsMajorVersion = RequestQueryString(httpContext.Request, "wsMajorVersion");
				if (string.IsNullOrEmpty(wsMajorVersion)) throw new Exception("wsMajorVersion");
				MajorVersion = int.Parse(wsMajorVersion);
				wsMinorVersion = RequestQueryString(httpContext.Request, "wsMinorVersion");
				if (string.IsNullOrEmpty(wsMinorVersion)) throw new Exception("wsMinorVersion");
				MinorVersion = int.Parse(wsMinorVersion);
				GetLatestEligibleVersion(qlmContext, wsActivationKey, wsComputerKey, ProductID, MajorVersion, MinorVersion, out result);
				if (writeResponse)
				{
					HttpContextWrite(httpContext, result);
				}
			}
			catch (Exception ex)
			{
				LogEvent(qlmContext, string.Empty, 11255, QlmEventType.Error, string.Empty, string.Empty, ex.ToString());
			}
			finally
			{
				LogEvent(qlmContext, string.Empty, 11260, QlmEventType.Information, string.Empty, string.Empty, $"Leave Get-LatestEligibleVersionHttp/");
			}
			return result;
		}

		/// <summary>
		/// SOAP entry point that forwards the request's fields unchanged, so no parameter check or
		/// enable check happens on this path.
		/// </summary>
		public static void GetLatestEligibleVersionSOAP(QlmContext qlmContext, GetLatestEligibleVersionSOAPRequest request, out string result)
		{
			GetLatestEligibleVersion(qlmContext, request.ActivationKey, request.ComputerKey, request.ProductID, request.MajorVersion, request.MinorVersion, out result);
		}

		/// <summary>
		/// Wraps _GetLatestAvailableMinorVersion in a REST-GetLatestAvailableMinorVersion element.
		/// </summary>
		public static void GetLatestAvailableMinorVersion(QlmContext qlmContext, int ProductID, int MajorVersion, int MinorVersion, out string result)
		{
			var isResult = new IsResult();
			result = "";
			try
			{
				isResult.WriteStartElement("REST-GetLatestAvailableMinorVersion");
				var message = "";
				// After a failed CheckLicense the early return still runs the finally block, so
				// result holds the closed element with the error inside.
				if (!CheckLicense(isResult, out message))
				{
					isResult.WriteError(message);
					return;
				}
				_GetLatestAvailableMinorVersion(qlmContext, isResult, ProductID, MajorVersion, MinorVersion);
			}
			catch (Exception ex)
			{
				// An exception becomes an error entry with code 3000 in the returned XML and is
				// also logged as event 2620.
				isResult.WriteError(ex.ToString(), 3000);
				LogEvent(qlmContext, string.Empty, 2620, QlmEventType.Error, string.Empty, string.Empty, $"Error {ex.ToString()}");
			}
			finally
			{
				// Closing the element in finally keeps the document well-formed on every path,
				// including the early return and exceptions.
				isResult.WriteFullEndElement();
				result = isResult.GetResult();
			}
		}

		/// <summary>
		/// Same wrapper pattern as GetLatestAvailableMinorVersion, with its own element name and
		/// error event 9200, and it logs context data first.
		/// </summary>
		public static void GetLatestAvailableMinorVersion2(QlmContext qlmContext, string activationKey, int ProductID, int MajorVersion, int MinorVersion, out string result)
		{
			var isResult = new IsResult();
			result = "";
			try
			{
				LogContextData(qlmContext);
				isResult.WriteStartElement("REST-GetLatestAvailableMinorVersion2");
				var message = "";
				if (!CheckLicense(isResult, out message))
				{
					isResult.WriteError(message);
					return;
				}
				_GetLatestAvailableMinorVersion(qlmContext, isResult, ProductID, MajorVersion, MinorVersion);
			}
			catch (Exception ex)
			{
				isResult.WriteError(ex.ToString(), 3000);
				LogEvent(qlmContext, string.Empty, 9200, QlmEventType.Error, string.Empty, string.Empty, $"Error {ex.ToString()}");
			}
			finally
			{
				isResult.WriteFullEndElement();
				result = isResult.GetResult();
			}
		}

		/// <summary>
		/// Variant that passes both keys on to _GetLatestAvailableMinorVersion3; its errors are
		/// logged as event 9205.
		/// </summary>
		public static void GetLatestAvailableMinorVersion3(QlmContext qlmContext, string activationKey, string computerKey, int ProductID, int MajorVersion, int MinorVersion, out string result)
		{
			var isResult = new IsResult();
			result = "";
			try
			{
				LogContextData(qlmContext);
				isResult.WriteStartElement("REST-GetLatestAvailableMinorVersion3");
				var message = "";
				if (!CheckLicense(isResult, out message))
				{
					isResult.WriteError(message);
					return;
				}
				_GetLatestAvailableMinorVersion3(qlmContext, isResult, activationKey, computerKey, ProductID, MajorVersion, MinorVersion);
			}
			catch (Exception ex)
			{
				isResult.WriteError(ex.ToString(), 3000);
				LogEvent(qlmContext, string.Empty, 9205, QlmEventType.Error, string.Empty, string.Empty, $"Error {ex.ToString()}");
			}
			finally
			{
				isResult.WriteFullEndElement();
				result = isResult.GetResult();
			}
		}

		#region SOAP Requests
		/// <summary>
		/// SOAP wrapper for _RevokeLicense; unlike the lookup wrappers, its error log records the
		/// calling user.
		/// </summary>
		public static void RevokeLicenseSOAP(QlmContext qlmContext, RevokeLicenseRequest request, out string result)
		{
			var isResult = new IsResult();
			result = "";
			try
			{
				LogContextData(qlmContext);
				isResult.WriteStartElement("SOAP-RevokeLicense");
				var message = "";
				if (!CheckLicense(isResult, out message))
				{
					isResult.WriteError(message);
					return;
				}
				_RevokeLicense(qlmContext, isResult, request.OrderId, request.ReceiptId, request.ActivationKey, request.Revoke);
			}
			catch (Exception ex)
			{
				isResult.WriteError(ex.ToString(), 3000);
				LogEvent(qlmContext, GetCallingUser(qlmContext), 9215, QlmEventType.Error, string.Empty, string.Empty, $"Error {ex.ToString()}");
			}
			finally
			{
				isResult.WriteFullEndElement();
				result = isResult.GetResult();
			}
		}

		/// <summary>
		/// Shared by the HTTP and SOAP eligible-version entry points. _GetLatestEligibleVersion
		/// catches its own exceptions, so this catch mainly sees failures from writing the root or
		/// from CheckLicense.
		/// </summary>
		public static void GetLatestEligibleVersion(QlmContext qlmContext, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion, out string result)
		{
			var isResult = new IsResult();
			result = "";
			try
			{
				// The root the client's ParseResults reads, for the HTTP, SOAP and REST eligible-version entry points.
				isResult.WriteStartElement("ZenvoTor");
				var message = "";
				if (!CheckLicense(isResult, out message))
				{
					isResult.WriteError(message);
					return;
				}
				_GetLatestEligibleVersion(qlmContext, isResult, activationKey, computerKey, productID, majorVersion, minorVersion);
			}
			catch (Exception ex)
			{
				isResult.WriteError(ex.ToString(), 3000);
				LogEvent(qlmContext, string.Empty, 2605, QlmEventType.Error, string.Empty, string.Empty, ex.ToString());
			}
			finally
			{
				isResult.WriteFullEndElement();
				result = isResult.GetResult();
			}
		}

		/// <summary>
		/// Finds the license's maintenance renewal date and reports the product version that
		/// FindLatestProductVersion picks for that date. Without a date it falls back to the plain
		/// latest-version lookup. All output goes into isResult, and exceptions are written there
		/// as error 3000 rather than thrown.
		/// </summary>
		public static void _GetLatestEligibleVersion(QlmContext qlmContext, IsResult isResult, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion)
		{
			LicenseKeysTableAdapter adapter = null;
			DateTime maintenanceRenewalDate;
			string instructionSet;
			string errorMessage;

			try
			{

				// Sets a static logging level on QlmDbUtils, which is shared by every caller of
				// that class.
				QlmDbUtils.loggingLevel = LoggingLevel;

				// ResolveConfigValue runs before the emptiness test, so the queries see the
				// resolved and normalized key.
				activationKey = ResolveConfigValue(activationKey);

				if (!string.IsNullOrEmpty(activationKey))
				{
					activationKey = QlmLicense.NormalizeActivationKey(activationKey);
				}

				// Dashes are stripped, so a computer key such as "AB-CD" is queried as "ABCD"; the
				// ?. keeps a null value null instead of throwing.
				computerKey = ResolveConfigValue(computerKey)?.Replace("-", "");

				adapter = new LicenseKeysTableAdapter();
				QlmDbUtils.SetConnectionString(adapter.Connection, GetConnectionString());

				// From here on, MinValue means that no renewal date has been found.
				maintenanceRenewalDate = DateTime.MinValue;

				// Get maintenance renewal date by activation key

				if (!string.IsNullOrEmpty(activationKey))
				{
					LicenseKeysDs.LicenseKeysDataTable dtLicense;
					LicenseKeysDs.LicenseKeysRow oLicenseRow;

					// Only the first returned row is used, and a row whose MaintenanceRenewalDate
					// is null leaves MinValue in place.
					dtLicense = adapter.GetMaintenancePlanRenewalDate(activationKey);
					if (dtLicense != null && dtLicense.Rows.Count > 0)
					{
						oLicenseRow = (LicenseKeysDs.LicenseKeysRow)dtLicense.Rows[0];
						if (!oLicenseRow.IsMaintenanceRenewalDateNull())
							maintenanceRenewalDate = oLicenseRow.MaintenanceRenewalDate;
					}

				}
					// The computer key is consulted only when the activation key gave no date: no
					// key was supplied, no row matched, or the row's date was null.
					if (maintenanceRenewalDate == DateTime.MinValue)
					{
						// Get maintenance renewal date by computer key

						if (!string.IsNullOrEmpty(computerKey))
						{
							LicenseKeysDataTable dtLicenseComputerKey;
							LicenseKeysRow oLicenseComputerKeyRow;

							dtLicenseComputerKey = adapter.GetMaintenancePlanRenewalDateByComputerKey(computerKey);
							if (dtLicenseComputerKey != null && dtLicenseComputerKey.Count > 0)
							{
								oLicenseComputerKeyRow = (LicenseKeysRow)dtLicenseComputerKey[0];
								if (!oLicenseComputerKeyRow.IsMaintenanceRenewalDateNull())
									maintenanceRenewalDate = oLicenseComputerKeyRow.MaintenanceRenewalDate;
							}
						}
					}

				if (maintenanceRenewalDate == DateTime.MinValue)
				{
					// majorVersion and minorVersion matter only on this path; the date-based
					// branch searches by productID and the renewal date alone.
					_GetLatestVersion(qlmContext, isResult, productID, majorVersion, minorVersion, out instructionSet);
					LogEvent(qlmContext, string.Empty, 8970, QlmEventType.Information, string.Empty, string.Empty, $"No maintenance renewal date");
				}
				else
				{
					errorMessage = string.Empty;

					var productMgr = new QlmProductMgr();
					// Products for productID are loaded into productMgr before the search.
					QlmDbUtils.LoadProductsFromDB(qlmContext, productMgr, productID, out errorMessage);

					// A null return means no version qualified for the renewal date.
					var productVersion = productMgr.FindLatestProductVersion(productID, maintenanceRenewalDate);

					if (productVersion != null)
					{
						// Each version is written twice: once as a localized sentence through
						// WriteResult and once as a named entry through WriteResultEx.
						isResult.WriteResult(string.Format(GetResource("Resources.CurrentVersion"), productVersion.FullVersion));
						isResult.WriteResultEx("eligibleVersion", productVersion.FullVersion); // the name every ParseResults copy reads
						isResult.WriteResult(string.Format(GetResource("Resources.LatestVersion"), productVersion.LatestVersion));
						isResult.WriteResultEx("latestVersion", productVersion.LatestVersion);
						isResult.WriteResultEx("latestVersionUrl", productVersion.LatestVersionUrl);
						isResult.WriteResultEx("latestVersionNotes", productVersion.LatestVersionNotes);
						LogEvent(qlmContext, string.Empty, 8975, QlmEventType.Information, string.Empty, string.Empty, $"Version is released prior to Maintenance Renewal Date {maintenanceRenewalDate.ToString()}");
					}
					else
					{
						// No versions found
						isResult.WriteResult(string.Format(GetResource("Resources.ERROR_VERSION_NUMBER_BEFORE_MAINTENANCE")));
					}

				}

			}
			catch (Exception ex)
			{
				// Error 3000 and event 2600 are written here, so failures in the lookups never
				// reach the wrapper's catch.
				isResult.WriteError(ex.ToString(), 3000);
				LogEvent(qlmContext, string.Empty, 2600, QlmEventType.Error, string.Empty, string.Empty, ex.ToString());
			}
		}
		#endregion
	}
}
