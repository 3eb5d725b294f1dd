/*
 * Frees cloud license seats that have gone unused: one scan builds two UTC cutoffs, queries the
 * license view for taken single-seat cloud licenses and the activation log for idle multi-seat
 * seats, and releases each matching seat through the web service. Both passes share one QlmLicense
 * configured with the URL and keys, which is disposed when the scan ends, and each pass returns
 * its own reclaimed and failed counts that are added into the scan's result. Errors inside the
 * scan are logged and absorbed at row, pass and scan level.
 */
using QlmLicenseLib;
using System;
using System.Data;
using System.Globalization;

namespace QlmServerUtils
{
	public class QlmCloudFloatingLicenseManager
	{
		private const string className = "QlmCloudFloatingLicenseManager";
		/// <summary>
		/// Restricts the queries to the three cloud license models; the same text appears inline in
		/// each WHERE clause.
		/// </summary>
		private const string cloudLicenseWhere = "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')";
		private const string licenseInfoView = "qryLicenseInfo";
		private const string activationLogView = "qryActivationLog";
		private const string licenseIdColumn = "LicenseID";
		private const string activationIdColumn = "ID";
		/// <summary>
		/// Page size handed to GetDataSetBatched together with the key column of the view being
		/// read.
		/// </summary>
		private const int batchSize = 1000;
		private readonly string webServiceUrl;
		private readonly string adminEncryptionKey;
		private readonly string communicationEncryptionKey;
		private readonly int inactivityThresholdInMinutes;
		/// <summary>
		/// Delimiter written on both sides of every date literal in the WHERE clauses; null or
		/// empty falls back to a single quote in the constructor.
		/// </summary>
		private readonly string sqlDateQuote;
		public QlmCloudFloatingLicenseManager(string webServiceUrl, string communicationEncryptionKey, string adminEncryptionKey, int inactivityThresholdInMinutes, string sqlDateQuote = "'")
		{
			this.webServiceUrl = webServiceUrl;
			this.adminEncryptionKey = adminEncryptionKey;
			this.communicationEncryptionKey = communicationEncryptionKey;
			this.inactivityThresholdInMinutes = inactivityThresholdInMinutes;
			this.sqlDateQuote = ((string.IsNullOrEmpty(sqlDateQuote)) ? "'" : sqlDateQuote);
		}
		public ReclaimResult ReclaimInactiveLicenses()
		{
			IsUtils.IsApp.m_evtLog.WriteInformation($"QlmCloudFloatingLicenseManager: Starting inactive cloud license scan (threshold={inactivityThresholdInMinutes}m).", 5700, "QlmCloudFloatingLicenseManager");
			ReclaimResult result = new ReclaimResult();
			QlmLicense qlmLicense = null;
			try
			{
				qlmLicense = new QlmLicense();
				qlmLicense.AdminEncryptionKey = adminEncryptionKey;
				qlmLicense.CommunicationEncryptionKey = communicationEncryptionKey;
				qlmLicense.DefaultWebServiceUrl = webServiceUrl;
				// Seats last seen before now minus the threshold count as idle; with a threshold
				// of 30, a seat last seen 31 minutes ago passes and one seen 29 minutes ago does
				// not.
				var dt = DateTime.UtcNow.AddMinutes(-inactivityThresholdInMinutes);
				// Invariant culture keeps the fixed yyyy-MM-dd HH:mm:ss text independent of the
				// server's regional settings, since it is pasted into SQL.
				string lastAccessedCutoffUtc = dt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				// Offline expiry is compared with the current time, so a seat still inside its
				// offline period is left alone even when idle.
				string offlineExpiryCutoffUtc = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
				// The single-seat pass runs first; both results are combined with ReclaimResult's
				// + operator, and an exception escaping the first skips the second.
				result += ProcessSingleSeatLicenses(qlmLicense, lastAccessedCutoffUtc, offlineExpiryCutoffUtc);
				result += ProcessMultiSeatLicenses(qlmLicense, lastAccessedCutoffUtc, offlineExpiryCutoffUtc);
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.m_evtLog.WriteException(ex, "QlmCloudFloatingLicenseManager: Unexpected error during scan. Error: " + ex.Message, 5705, "QlmCloudFloatingLicenseManager");
			}
			finally
			{
				((IDisposable)qlmLicense)?.Dispose();
			}
			IsUtils.IsApp.m_evtLog.WriteInformation($"QlmCloudFloatingLicenseManager: Inactive cloud license scan complete. Reclaimed={result.Reclaimed}, Failed={result.Failed}.", 5706, "QlmCloudFloatingLicenseManager");
			return result;
		}
		private ReclaimResult ProcessSingleSeatLicenses(QlmLicense lic, string lastAccessedCutoffUtc, string offlineExpiryCutoffUtc)
		{
			// Matches single-seat cloud licenses whose only seat is taken (AvailableLicenses = 0),
			// whose last access is before the cutoff or was never recorded, and whose offline
			// expiry is absent or past.
			string where = $"{"LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')"} AND NumLicenses = 1 AND AvailableLicenses = 0" + $" AND (LastAccessedDate < {sqlDateQuote}{lastAccessedCutoffUtc}{sqlDateQuote} OR LastAccessedDate IS NULL)" + $" AND (OfflineExpiryDate IS NULL OR OfflineExpiryDate < {sqlDateQuote}{offlineExpiryCutoffUtc}{sqlDateQuote})";
			IsUtils.IsApp.m_evtLog.WriteInformation("QlmCloudFloatingLicenseManager: Querying inactive single-seat cloud licenses (batched).", 5707, "QlmCloudFloatingLicenseManager");
			var result = new ReclaimResult();
			// On a query failure the pass logs and returns the default-constructed result without
			// releasing anything.
			if (!lic.GetDataSetBatched(webServiceUrl, "qryLicenseInfo", "LicenseID", batchSize, where, out string jsonData, out string errMsg))
			{
				IsUtils.IsApp.m_evtLog.WriteError("QlmCloudFloatingLicenseManager: GetDataSetBatched (single-seat) failed. Error: " + errMsg, 5708, "QlmCloudFloatingLicenseManager");
				return result;
			}
			DataRowCollection rows = lic.ReadDataSet(jsonData);
			// A null row collection is treated like an empty one.
			if (((rows != null) ? rows.Count : 0) == 0)
			{
				IsUtils.IsApp.m_evtLog.WriteInformation("QlmCloudFloatingLicenseManager: No inactive single-seat cloud licenses found.", 5709, "QlmCloudFloatingLicenseManager");
				return result;
			}
			IsUtils.IsApp.m_evtLog.WriteInformation($"QlmCloudFloatingLicenseManager: Found {rows.Count} inactive single-seat cloud license(s) to deactivate.", 5710, "QlmCloudFloatingLicenseManager");
			int reclaimed = 0;
			int failed = 0;
			foreach (DataRow row in rows)
			{
				try
				{
					LicenseInfo item = new LicenseInfo();
					item.Initialize(row);
					if (ReleaseSeat(lic, item.ActivationKey, item.ComputerID, item.ComputerKey, item.LastAccessedDate))
					{
						reclaimed++;
					}
					else
					{
						failed++;
					}
				}
				catch (Exception ex2)
				{
					// A row that throws counts as failed and the loop moves on to the next row.
					failed++;
					IsUtils.IsApp.m_evtLog.WriteException(ex2, "QlmCloudFloatingLicenseManager: Error processing single-seat row. Error: " + ex2.Message, 5711, "QlmCloudFloatingLicenseManager");
				}
			}
			return new ReclaimResult(reclaimed, failed);
		}
		private ReclaimResult ProcessMultiSeatLicenses(QlmLicense lic, string lastAccessedCutoffUtc, string offlineExpiryCutoffUtc)
		{
			// Unlike the single-seat clause there is no IS NULL branch, so activation log rows
			// with no recorded access never compare true and are not reclaimed.
			string where = $"{"LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')"} AND (LastAccessedDate < {sqlDateQuote}{lastAccessedCutoffUtc}{sqlDateQuote})" + $" AND (OfflineExpiryDate IS NULL OR OfflineExpiryDate < {sqlDateQuote}{offlineExpiryCutoffUtc}{sqlDateQuote})";
			IsUtils.IsApp.m_evtLog.WriteInformation("QlmCloudFloatingLicenseManager: Querying inactive multi-seat cloud activation log entries (batched).", 5715, "QlmCloudFloatingLicenseManager");
			var result = new ReclaimResult();
			if (!lic.GetDataSetBatched(webServiceUrl, "qryActivationLog", "ID", batchSize, where, out string jsonData, out string errMsg))
			{
				IsUtils.IsApp.m_evtLog.WriteError("QlmCloudFloatingLicenseManager: GetDataSetBatched (multi-seat activation log) failed. Error: " + errMsg, 5716, "QlmCloudFloatingLicenseManager");
				return result;
			}
			DataRowCollection rows = lic.ReadDataSet(jsonData);
			if (((rows != null) ? rows.Count : 0) == 0)
			{
				IsUtils.IsApp.m_evtLog.WriteInformation("QlmCloudFloatingLicenseManager: No inactive multi-seat cloud license seats found.", 5717, "QlmCloudFloatingLicenseManager");
				return result;
			}
			IsUtils.IsApp.m_evtLog.WriteInformation($"QlmCloudFloatingLicenseManager: Found {rows.Count} inactive multi-seat cloud seat(s) to deactivate.", 5718, "QlmCloudFloatingLicenseManager");
			int reclaimed = 0;
			int failed = 0;
			foreach (DataRow row in rows)
			{
				try
				{
					ActivationLog log = new ActivationLog(row);
					// Rows without an activation key are skipped and counted as neither reclaimed
					// nor failed.
					if (string.IsNullOrEmpty(log.ActivationKey))
					{
						continue;
					}
					if (ReleaseSeat(lic, log.ActivationKey, log.ComputerID, log.ComputerKey, log.LastAccessedDate))
					{
						reclaimed++;
					}
					else
					{
						failed++;
					}
				}
				catch (Exception ex2)
				{
					failed++;
					IsUtils.IsApp.m_evtLog.WriteException(ex2, "QlmCloudFloatingLicenseManager: Error processing multi-seat activation log row. Error: " + ex2.Message, 5719, "QlmCloudFloatingLicenseManager");
				}
			}
			return new ReclaimResult(reclaimed, failed);
		}
		private bool ReleaseSeat(QlmLicense lic, string activationKey, string computerId, string computerKey, DateTime lastAccessedUtc)
		{
			// A release needs at least one machine identifier; with both empty nothing is sent and
			// the caller counts the seat as failed.
			if (string.IsNullOrEmpty(computerId) && string.IsNullOrEmpty(computerKey))
			{
				IsUtils.IsApp.m_evtLog.WriteWarning("QlmCloudFloatingLicenseManager: Skipping deactivation for key " + activationKey + " - both computerID and computerKey are empty.", 5730, "QlmCloudFloatingLicenseManager");
				return false;
			}
			IsUtils.IsApp.m_evtLog.WriteInformation($"QlmCloudFloatingLicenseManager: Deactivating inactive seat. Key={activationKey}, ComputerID={computerId}, LastAccessed={lastAccessedUtc:u}.", 5731, "QlmCloudFloatingLicenseManager");
			try
			{
				// Success is judged from the JSON response, not from the call returning:
				// ParseResults reads it and fills errMsg on error, and the LicenseInfo it
				// populates is discarded.
				lic.ReleaseLicense(webServiceUrl, activationKey, computerId, computerKey, false, false, out string jsonResponse);
				ILicenseInfo licInfoDummy = new LicenseInfo();
				string errMsg = string.Empty;
				if (!lic.ParseResults(jsonResponse, ref licInfoDummy, ref errMsg))
				{
					IsUtils.IsApp.m_evtLog.WriteError($"QlmCloudFloatingLicenseManager: ReleaseLicense failed. Key={activationKey}, ComputerID={computerId}. Error: {errMsg}", 5732, "QlmCloudFloatingLicenseManager");
					return false;
				}
				IsUtils.IsApp.m_evtLog.WriteInformation($"QlmCloudFloatingLicenseManager: Successfully deactivated seat. Key={activationKey}, ComputerID={computerId}.", 5733, "QlmCloudFloatingLicenseManager");
				return true;
			}
			catch (Exception ex)
			{
				// Any exception from the release or parsing is logged and turned into a false
				// result, so one bad seat does not stop the pass.
				IsUtils.IsApp.m_evtLog.WriteException(ex, $"QlmCloudFloatingLicenseManager: Exception during ReleaseLicense. Key={activationKey}, ComputerID={computerId}.", 5734, "QlmCloudFloatingLicenseManager");
				return false;
			}
		}
	}
}
