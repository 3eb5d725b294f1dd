using System;
using System.Data;
using QlmLicenseLib;

namespace QlmServerUtils
{
	//
	// Summary:
	//     Result of a cloud floating license reclaim iteration.
	public readonly struct ReclaimResult
	{
		//
		// Summary:
		//     Number of licenses successfully reclaimed (released).
		public int Reclaimed { get; }

		//
		// Summary:
		//     Number of licenses that failed to be reclaimed.
		public int Failed { get; }

		//
		// Summary:
		//     Total number of licenses processed.
		public int Total => Reclaimed + Failed;

		/// <summary>
		/// Total is derived from these two counts. For example, 3 reclaimed and 1 failed gives a
		/// Total of 4.
		/// </summary>
		public ReclaimResult(int reclaimed, int failed)
		{
			Reclaimed = reclaimed;
			Failed = failed;
		}

		/// <summary>
		/// Sums field by field. (2,1) + (3,0) gives (5,1).
		/// </summary>
		public static ReclaimResult operator +(ReclaimResult a, ReclaimResult b)
		{
			return new ReclaimResult(a.Reclaimed + b.Reclaimed, a.Failed + b.Failed);
		}
	}

	//
	// Summary:
	//     Manages cloud floating license release (aka "reclaim"). This service releases
	//     cloud floating licenses that have been inactive for a specified period of time,
	//     making them available for allocation to other clients without making the client
	//     perform an explicit license release action.
	//     It works by:
	//     1.  Reviewing all cloud-based floating licenses (Permanent Cloud, Trial Cloud,
	//         Subscription Cloud) in the qryLicenseInfo view
	//     2.  Reviewing the cloud license records of the qryActivationLog view
	//     3.  Selecting the records that have been inactive for the configured period of time
	//     4.  Performing a license release for each of them
	public class QlmCloudFloatingLicenseManager
	{
		private const string LogSource = "QlmCloudFloatingLicenseManager";

		private const string CloudLicenseModelFilter = "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')";

		private const string LicenseInfoTable = "qryLicenseInfo";

		private const string ActivationLogTable = "qryActivationLog";

		private const string LicenseIdColumn = "LicenseID";

		private const string IdColumn = "ID";

		private const int BatchSize = 1000;

		private readonly string m_webServiceUrl;

		private readonly string m_adminEncryptionKey;

		private readonly string m_communicationEncryptionKey;

		private readonly int m_inactivityThresholdInMinutes;

		private readonly string m_sqlDateQuote;

		//
		// Summary:
		//     Initializes the cloud floating license manager with currently known QLM web
		//     service URL.
		//
		// Parameters:
		//   webServiceUrl:
		//     Current URL to QLM backend web service
		//
		//   communicationEncryptionKey:
		//     Encryption key used to access the backend web service endpoint
		//
		//   adminEncryptionKey:
		//     Encryption key used to access the backend management web service endpoint
		//
		//   inactivityThresholdInMinutes:
		//     Period of inactivity after which a floating cloud license is reclaimed
		//
		//   sqlDateQuote:
		//     (Optional) Quote used around dates in the SQL filter. Set this to the right
		//     value depending upon the targeted SQL database server
		public QlmCloudFloatingLicenseManager(string webServiceUrl, string communicationEncryptionKey, string adminEncryptionKey, int inactivityThresholdInMinutes, string sqlDateQuote = "'")
		{
			m_webServiceUrl = webServiceUrl;
			m_communicationEncryptionKey = communicationEncryptionKey;
			m_adminEncryptionKey = adminEncryptionKey;
			m_inactivityThresholdInMinutes = inactivityThresholdInMinutes;
			// A null or empty quote falls back to a single quote, so the date literals are always
			// delimited.
			m_sqlDateQuote = (string.IsNullOrEmpty(sqlDateQuote) ? "'" : sqlDateQuote);
		}

		//
		// Summary:
		//     Reclaims all inactive cloud floating licenses (Permanent Cloud, Trial Cloud
		//     and Subscription Cloud). Both the qryLicenseInfo and qryActivationLog views
		//     are reviewed and evaluated for licenses that can be automatically reclaimed.
		//
		// Returns:
		//     A result indicating number of licenses reclaimed, as well as number of reclaim
		//     failures.
		public ReclaimResult ReclaimInactiveLicenses()
		{
			IsUtils.IsApp.m_evtLog.WriteInformation($"Starting reclaim iteration (inactivity threshold: {m_inactivityThresholdInMinutes} minutes)", BlobArrayReader.GetInt32(1217), "QlmCloudFloatingLicenseManager");
			ReclaimResult result = new ReclaimResult(0, 0);
			QlmLicense qlmLicense = null;
			try
			{
				qlmLicense = new QlmLicense();
				qlmLicense.AdminEncryptionKey = m_adminEncryptionKey;
				qlmLicense.CommunicationEncryptionKey = m_communicationEncryptionKey;
				qlmLicense.DefaultWebServiceUrl = m_webServiceUrl;
				DateTime utcNow = DateTime.UtcNow;
				// Cutoff is now minus the threshold. With a threshold of 30 at 12:00:00 UTC, the
				// cutoff is 11:30:00. A negative threshold would put the cutoff in the future.
				DateTime cutoff = utcNow.AddMinutes(-m_inactivityThresholdInMinutes);
				string cutoffStr = cutoff.ToString("yyyy-MM-dd HH:mm:ss");
				// The clock is read a second time, so nowStr can be slightly later than the
				// instant the cutoff was taken from. Both strings are UTC and carry no zone
				// marker.
				utcNow = DateTime.UtcNow;
				string nowStr = utcNow.ToString("yyyy-MM-dd HH:mm:ss");
				// Results from both views are added together. If the activation log step throws,
				// the LicenseInfo counts already added are still logged and returned.
				result += ReclaimFromLicenseInfo(qlmLicense, cutoffStr, nowStr);
				result += ReclaimFromActivationLog(qlmLicense, cutoffStr, nowStr);
			}
			catch (Exception ex)
			{
				// Any error here ends the iteration without rethrowing. The caller gets whatever
				// counts were accumulated so far.
				IsUtils.IsApp.m_evtLog.WriteException(ex, "Cloud inactive license reclaim iteration failed. Error: " + ex.Message, BlobArrayReader.GetInt32(1218), "QlmCloudFloatingLicenseManager");
			}
			finally
			{
				((IDisposable)qlmLicense)?.Dispose();
			}
			IsUtils.IsApp.m_evtLog.WriteInformation($"Reclaim iteration finished. Reclaimed: {result.Reclaimed}, Failed: {result.Failed}", BlobArrayReader.GetInt32(1219), "QlmCloudFloatingLicenseManager");
			return result;
		}

		private ReclaimResult ReclaimFromLicenseInfo(QlmLicense qlmLicense, string cutoffStr, string nowStr)
		{
			// The cutoff and now dates are wrapped in m_sqlDateQuote so the literal matches the
			// date quoting of the target database server.
			string filter = "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')"
				+ ResourceStrings.GetString(255689) + ResourceStrings.GetString(201613)
				+ m_sqlDateQuote + cutoffStr + m_sqlDateQuote
				+ ResourceStrings.GetString(203523) + ResourceStrings.GetString(255151)
				+ m_sqlDateQuote + nowStr + m_sqlDateQuote
				+ ResourceStrings.GetString(257964);
			IsUtils.IsApp.m_evtLog.WriteInformation(ResourceStrings.GetString(254110), BlobArrayReader.GetInt32(1220), "QlmCloudFloatingLicenseManager");
			string storageServerDataSet;
			string response;
			// Rows are fetched in batches of 1000 keyed on ID. A failed fetch is logged and yields
			// zero counts rather than an exception.
			if (!qlmLicense.GetDataSetBatched(m_webServiceUrl, "qryLicenseInfo", "ID", 1000, filter, out storageServerDataSet, out response))
			{
				IsUtils.IsApp.m_evtLog.WriteError("Failed to load cloud LicenseInfo. Error: " + response, BlobArrayReader.GetInt32(1221), "QlmCloudFloatingLicenseManager");
				// default(ReclaimResult) has zero reclaimed and zero failed.
				return default(ReclaimResult);
			}
			DataRowCollection rows = qlmLicense.ReadDataSet(storageServerDataSet);
			if (rows == null || rows.Count == 0)
			{
				IsUtils.IsApp.m_evtLog.WriteInformation("No cloud floating license records found in LicenseInfo view", BlobArrayReader.GetInt32(1222), "QlmCloudFloatingLicenseManager");
				return default(ReclaimResult);
			}
			IsUtils.IsApp.m_evtLog.WriteInformation($"Cloud LicenseInfo rows retrieved: {rows.Count}", BlobArrayReader.GetInt32(1223), "QlmCloudFloatingLicenseManager");
			int reclaimed = 0;
			int failed = 0;
			foreach (DataRow item in rows)
			{
				// Each row has its own try block, so one bad row is counted as failed and the
				// remaining rows are still processed.
				try
				{
					LicenseInfo licenseInfo = new LicenseInfo();
					licenseInfo.Initialize(item);
					if (ReleaseInactiveLicense(qlmLicense, licenseInfo.ActivationKey, licenseInfo.ComputerID, licenseInfo.ComputerKey, licenseInfo.LastAccessedDate))
						reclaimed++;
					else
						failed++;
				}
				catch (Exception ex)
				{
					failed++;
					IsUtils.IsApp.m_evtLog.WriteException(ex, "Error reclaiming cloud license. Error: " + ex.Message, BlobArrayReader.GetInt32(1224), "QlmCloudFloatingLicenseManager");
				}
			}
			return new ReclaimResult(reclaimed, failed);
		}

		private ReclaimResult ReclaimFromActivationLog(QlmLicense qlmLicense, string cutoffStr, string nowStr)
		{
			string filter = "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')"
				+ ResourceStrings.GetString(197938)
				+ m_sqlDateQuote + cutoffStr + m_sqlDateQuote
				+ ResourceStrings.GetString(196711) + ResourceStrings.GetString(196814)
				+ m_sqlDateQuote + nowStr + m_sqlDateQuote
				+ ResourceStrings.GetString(196711);
			IsUtils.IsApp.m_evtLog.WriteInformation(ResourceStrings.GetString(197510), BlobArrayReader.GetInt32(1225), "QlmCloudFloatingLicenseManager");
			string storageServerDataSet;
			string response;
			// Here batching is keyed on LicenseID rather than ID.
			if (!qlmLicense.GetDataSetBatched(m_webServiceUrl, "qryActivationLog", "LicenseID", 1000, filter, out storageServerDataSet, out response))
			{
				IsUtils.IsApp.m_evtLog.WriteError("Failed to load cloud activation logs. Error: " + response, BlobArrayReader.GetInt32(1226), "QlmCloudFloatingLicenseManager");
				return default(ReclaimResult);
			}
			DataRowCollection rows = qlmLicense.ReadDataSet(storageServerDataSet);
			if (rows == null || rows.Count == 0)
			{
				IsUtils.IsApp.m_evtLog.WriteInformation("No cloud floating license records found in ActivationLog table", BlobArrayReader.GetInt32(1227), "QlmCloudFloatingLicenseManager");
				return default(ReclaimResult);
			}
			IsUtils.IsApp.m_evtLog.WriteInformation($"Cloud activation log rows retrieved: {rows.Count}", BlobArrayReader.GetInt32(1228), "QlmCloudFloatingLicenseManager");
			int reclaimed = 0;
			int failed = 0;
			foreach (DataRow item in rows)
			{
				try
				{
					ActivationLog activationLog = new ActivationLog(item);
					// Rows without an activation key are skipped and counted neither as reclaimed
					// nor as failed, so Total can be lower than the number of rows retrieved.
					if (string.IsNullOrEmpty(activationLog.ActivationKey))
						continue;
					bool released = ReleaseInactiveLicense(qlmLicense, activationLog.ActivationKey, activationLog.ComputerID, activationLog.ComputerKey, activationLog.LastAccessedDate);
					if (released)
						reclaimed++;
					else
						failed++;
				}
				catch (Exception ex)
				{
					failed++;
					IsUtils.IsApp.m_evtLog.WriteException(ex, "Error reclaiming cloud license from activation log. Error: " + ex.Message, BlobArrayReader.GetInt32(1229), "QlmCloudFloatingLicenseManager");
				}
			}
			return new ReclaimResult(reclaimed, failed);
		}

		private bool ReleaseInactiveLicense(QlmLicense qlmLicense, string activationKey, string computerID, string computerKey, DateTime lastAccessedDate)
		{
			// A release is attempted only if at least one of the computer ID or computer key is
			// present. When both are empty the row is not sent and the caller counts it as failed.
			if (string.IsNullOrEmpty(computerID) && string.IsNullOrEmpty(computerKey))
			{
				IsUtils.IsApp.m_evtLog.WriteWarning("Skipping reclaim for " + activationKey + " (missing computerID and computerKey)", BlobArrayReader.GetInt32(1230), "QlmCloudFloatingLicenseManager");
				return false;
			}
			IsUtils.IsApp.m_evtLog.WriteInformation("Releasing inactive license: " + activationKey + ", Computer: " + computerID + ", LastAccessed: " + lastAccessedDate.ToString("yyyy-MM-dd HH:mm:ss"), BlobArrayReader.GetInt32(1231), "QlmCloudFloatingLicenseManager");
			string response;
			try
			{
				// This is a real release, not a dry run, and the key does not remain on the
				// client. Success is judged only by parsing the response, not by the call's return
				// value.
				qlmLicense.ReleaseLicense(m_webServiceUrl, activationKey, computerID, computerKey, keyRemainsOnClient: false, isDryRun: false, out response);
				ILicenseInfo licenseInfo = new LicenseInfo();
				string errorMessage = string.Empty;
				// ParseResults fills errorMessage on failure. That message is logged as the
				// reason.
				if (qlmLicense.ParseResults(response, ref licenseInfo, ref errorMessage))
				{
					IsUtils.IsApp.m_evtLog.WriteInformation("License reclaimed: " + activationKey + ", Computer: " + computerID, BlobArrayReader.GetInt32(1233), "QlmCloudFloatingLicenseManager");
					return true;
				}
				IsUtils.IsApp.m_evtLog.WriteError("License release returned failure: " + activationKey + ", Computer: " + computerID + ". Reason: " + errorMessage, BlobArrayReader.GetInt32(1232), "QlmCloudFloatingLicenseManager");
				return false;
			}
			catch (Exception ex)
			{
				IsUtils.IsApp.m_evtLog.WriteException(ex, "License release call with exception: " + activationKey + ", Computer: " + computerID, BlobArrayReader.GetInt32(1234), "QlmCloudFloatingLicenseManager");
				return false;
			}
		}
	}
}
