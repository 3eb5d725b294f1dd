/*
 * Releases cloud floating licenses that have not been accessed within a configured number of
 * minutes, by querying the license web service and sending a release call for each matching row.
 * ReclaimInactiveLicenses sets up one QlmLicense client with the keys and URL and computes UTC
 * "now" and cutoff timestamps once. It then runs two phases that share that client and those
 * timestamps: license info rows first, then activation log rows. Each phase builds a date filter,
 * fetches and deserializes rows, and passes each row's activation key, computer ID and computer
 * key to ReleaseCloudLicense. The phase counts are combined with ReclaimResult's + operator, and
 * the client is disposed once both phases end or an exception escapes.
 */
using System;
using System.Data;
using IsUtils;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Result of a license reclaim operation.
    /// </summary>
    public readonly struct ReclaimResult
    {
        /// <summary>
        /// Gets the reclaimed.
        /// </summary>
        public int Reclaimed { get; }

        /// <summary>
        /// Gets the failed.
        /// </summary>
        public int Failed { get; }

        /// <summary>
        /// Gets the total.
        /// </summary>
        public int Total => Reclaimed + Failed;

        /// <summary>
        /// Initializes a new instance of ReclaimResult.
        /// </summary>
        public ReclaimResult(int reclaimed, int failed)
        {
            // A parameterless new ReclaimResult() leaves both counts at zero, which callers use as
            // the neutral starting value and as the result of a phase that found nothing or failed
            // to query.
            Reclaimed = reclaimed;
            Failed = failed;
        }

        /// <summary>
        /// Implements the + operator.
        /// </summary>
        public static ReclaimResult operator +(ReclaimResult a, ReclaimResult b) => new(a.Reclaimed + b.Reclaimed, a.Failed + b.Failed);
    }

    /// <summary>
    /// Manages automatic reclamation of inactive cloud floating licenses and their linked activation logs.
    ///
    /// Each license (qryLicenseInfo) and activation log (qryActivationLog) row is read from
    /// the web service via batched reads (1000 records per batch). For each row that qualifies,
    /// a ReleaseLicense call is made.
    /// </summary>
    public class QlmCloudFloatingLicenseManager
    {
        private const string EventSource = "QlmCloudFloatingLicenseManager";
        /// <summary>
        /// Both phases put this clause first in their filters, so only rows whose LicenseModel is
        /// one of these three values are ever considered.
        /// </summary>
        private const string CloudFloatingFilter = "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')";
        private const string LicenseInfoTable = "qryLicenseInfo";
        private const string ActivationLogTable = "qryActivationLog";
        private const string LicenseIDField = "LicenseID";
        private const string IDField = "ID";
        /// <summary>
        /// Passed with the key field (LicenseID or ID) on every GetDataSetBatched call, in both
        /// phases.
        /// </summary>
        private const int batchSize = 1000;

        private readonly string _webServiceUrl;
        private readonly string _commEncryptionKey;
        private readonly string _adminEncryptionKey;
        private readonly int _inactivityThresholdMinutes;
        /// <summary>
        /// Wraps each date literal inside the filter text, so the cutoff appears as, for example,
        /// '2000-01-01 12:00:00' with the default quote.
        /// </summary>
        private readonly string _sqlDateQuote;

        /// <summary>
        /// Initializes a new cloud floating license manager.
        /// </summary>
        public QlmCloudFloatingLicenseManager(
            string webServiceUrl,
            string communicationEncryptionKey,
            string adminEncryptionKey,
            int inactivityThresholdInMinutes,
            string sqlDateQuote = "\'")
        {
            _webServiceUrl = webServiceUrl;
            _commEncryptionKey = communicationEncryptionKey;
            _adminEncryptionKey = adminEncryptionKey;
            _inactivityThresholdMinutes = inactivityThresholdInMinutes;
            // Null or empty input falls back to a single quote, so date literals in the filter are
            // never left unquoted.
            _sqlDateQuote = string.IsNullOrEmpty(sqlDateQuote) ? "\'" : sqlDateQuote;
        }

        /// <summary>
        /// Reclaims all inactive cloud floating licenses via the web service.
        /// Phase 1: Reclaim inactive cloud licenses (via qryLicenseInfo).
        /// Phase 2: Reclaim inactive quick activation slots (via qryActivationLog).
        /// </summary>
        /// <returns>A result object with reclaimed and failed counts.</returns>
        public ReclaimResult ReclaimInactiveLicenses()
        {
            IsApp.m_evtLog.WriteInformation($"Cloud floating license reclaim started. Threshold: {_inactivityThresholdMinutes} minutes.", 5700, EventSource);
            // Stays at zero counts if phase 1 throws before its result is added, so the completion
            // log and return value show only what had been summed before the exception.
            var totalResult = new ReclaimResult();

            QlmLicense? license = null;
            try
            {
                license = new QlmLicense();
                license.CommunicationEncryptionKey = _commEncryptionKey;
                license.AdminEncryptionKey = _adminEncryptionKey;
                license.DefaultWebServiceUrl = _webServiceUrl;

                // Both strings use UTC and a sortable format, so plain string comparison in the
                // filter lines up with date order. With a 30-minute threshold, the cutoff is 30
                // minutes before now. With a threshold of 0, the cutoff equals now.
                var nowStr = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
                var cutoffStr = DateTime.UtcNow.AddMinutes(-_inactivityThresholdMinutes).ToString("yyyy-MM-dd HH:mm:ss");

                // Phase 1: mark inactive clouidy licenses as reclaimable
                totalResult += MarkReclaimableLicensesViaWebService(license, cutoffStr, nowStr);

                // Phase 2: mark inactive quick activation slots as reclaimable
                totalResult += MarkReclaimableActivationSlots(license, cutoffStr, nowStr);
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.WriteException(ex, $"Cloud floating license reclaim failed: {ExceptionMessages.GetExceptionText(ex)}", 5705, EventSource);
            }
            finally
            {
                // Runs on both the normal and the exception path, so the client created above is
                // released even when a phase aborts.
                if (license != null)
                    license.Dispose();
            }

            IsApp.m_evtLog.WriteInformation($"Cloud floating license reclaim completed. Reclaimed: {totalResult.Reclaimed}, Failed: {totalResult.Failed}.", 5706, EventSource);
            return totalResult;
        }

        /// <summary>
        /// Reclaims inactive cloud floating licenses by reading rows from the web service
        /// using the qryLicenseInfo query and releasing each one.
        /// </summary>
        private ReclaimResult MarkReclaimableLicensesViaWebService(QlmLicense license, string cutoffStr, string nowStr)
        {
            // Selects cloud rows last accessed before the cutoff that are not yet deactivated and
            // are either without expiry or not yet expired as of now.
            string filter = string.Concat(
                CloudFloatingFilter, " AND ",
                "LastAccessedDate < ", _sqlDateQuote, cutoffStr, _sqlDateQuote, " AND ",
                "DateDeactivated = NULL AND (ExpiryDate = NULL OR ExpiryDate > ", _sqlDateQuote, nowStr, _sqlDateQuote, ")");
            IsApp.m_evtLog.WriteInformation("Querying inactive cloud floating licenses from web service.", 5707, EventSource);
            var serializedData = string.Empty;
            var errorResult = string.Empty;

            // A failed query is only logged and returns zero reclaimed and zero failed. It is not
            // counted as a failure in the totals.
            if (!license.GetDataSetBatched(_webServiceUrl, LicenseInfoTable, LicenseIDField, batchSize, filter, out serializedData, out errorResult))
            {
                IsApp.m_evtLog.WriteError($"Failed to query cloud floating licenses from web service: {errorResult}", 5708, EventSource);
                return new ReclaimResult();
            }

            var rows = license.ReadDataSet(serializedData);
            // A null result and an empty result are handled the same way: nothing is released.
            if (rows == null || rows.Count == 0)
            {
                IsApp.m_evtLog.WriteInformation("No inactive cloud floating licenses found to reclaim.", 5709, EventSource);
                return new ReclaimResult();
            }

            IsApp.m_evtLog.WriteInformation($"Found {rows.Count} potentially inactive cloud floating license(s) to reclaim.", 5710, EventSource);

            int reclaimed = 0, failed = 0;
            // Each row has its own try, so one bad row adds to the failed count and the loop moves
            // on to the next row.
            foreach (DataRow row in rows)
            {
                try
                {
                    var licenseInfo = new LicenseInfo();
                    licenseInfo.Initialize(row);
                    if (ReleaseCloudLicense(license, licenseInfo.ActivationKey, licenseInfo.ComputerID, licenseInfo.ComputerKey, licenseInfo.LastAccessedDate))
                        reclaimed++;
                    else
                        failed++;
                }
                catch (Exception ex)
                {
                    failed++;
                    IsApp.m_evtLog.WriteException(ex, $"Error processing license row: {ExceptionMessages.GetExceptionText(ex)}", 5711, EventSource);
                }
            }

            // Every row counts as exactly one reclaimed or one failed, so Total here equals
            // rows.Count.
            return new ReclaimResult(reclaimed, failed);
        }

        /// <summary>
        /// Marks inactive quick activation slots as reclaimable by reading rows from the web service
        /// using the qryActivationLog query and releasing each one.
        /// </summary>
        private ReclaimResult MarkReclaimableActivationSlots(QlmLicense license, string cutoffStr, string nowStr)
        {
            // The filter text is built the same way as in the license phase but is sent against
            // the activation log query, keyed by ID instead of LicenseID.
            string filter = string.Concat(
                CloudFloatingFilter, " AND ",
                "LastAccessedDate < ", _sqlDateQuote, cutoffStr, _sqlDateQuote, " AND ",
                "DateDeactivated = NULL AND (ExpiryDate = NULL OR ExpiryDate > ", _sqlDateQuote, nowStr, _sqlDateQuote, ")");
            IsApp.m_evtLog.WriteInformation("Querying inactive activation slots from web service.", 5715, EventSource);
            var serializedData = string.Empty;
            var errorResult = string.Empty;

            if (!license.GetDataSetBatched(_webServiceUrl, ActivationLogTable, IDField, batchSize, filter, out serializedData, out errorResult))
            {
                IsApp.m_evtLog.WriteError($"Failed to query inactive activation slots from web service: {errorResult}", 5716, EventSource);
                return new ReclaimResult();
            }

            var rows = license.ReadDataSet(serializedData);
            if (rows == null || rows.Count == 0)
            {
                IsApp.m_evtLog.WriteInformation("No inactive activation slots found to reclaim.", 5717, EventSource);
                return new ReclaimResult();
            }

            IsApp.m_evtLog.WriteInformation($"Found {rows.Count} potentially inactive activation slot(s) to reclaim.", 5718, EventSource);

            int reclaimed = 0, failed = 0;
            foreach (DataRow row in rows)
            {
                try
                {
                    var log = new ActivationLog(row);
                    // Rows without an activation key are skipped without counting, so in this
                    // phase Total can be lower than rows.Count.
                    if (string.IsNullOrEmpty(log.ActivationKey))
                        continue;

                    if (ReleaseCloudLicense(license, log.ActivationKey, log.ComputerID, log.ComputerKey, log.LastAccessedDate))
                        reclaimed++;
                    else
                        failed++;
                }
                catch (Exception ex)
                {
                    // An exception from building the ActivationLog or from the release path counts
                    // as failed, and processing continues with the next row.
                    failed++;
                    IsApp.m_evtLog.WriteException(ex, $"Error processing activation log row: {ExceptionMessages.GetExceptionText(ex)}", 5719, EventSource);
                }
            }

            return new ReclaimResult(reclaimed, failed);
        }

        /// <summary>
        /// Sends a release license request to the web service.
        /// Skipped when both the computer ID and the computer key are empty.
        /// </summary>
        private bool ReleaseCloudLicense(QlmLicense license, string activationKey, string computerID, string computerKey, DateTime lastAccessedDate)
        {
            // A release goes ahead if at least one of computer ID or computer key is present. When
            // both are missing it returns false, which callers count as failed.
            if (string.IsNullOrEmpty(computerID) && string.IsNullOrEmpty(computerKey))
            {
                IsApp.m_evtLog.WriteWarning($"Release skipped for {activationKey}: empty computer ID/key", 5730, EventSource);
                return false;
            }

            // lastAccessedDate is used only in this log line and has no effect on whether the
            // release is sent.
            IsApp.m_evtLog.WriteInformation($"Release: {activationKey}, ComputerID: {computerID}, LastAccessed: {lastAccessedDate:yyyy-MM-dd HH:mm:ss}", 5731, EventSource);

            try
            {
                // The two false arguments are passed as-is. Whether the release succeeded is
                // decided only by parsing the returned serialized license below.
                license.ReleaseLicense(
                    _webServiceUrl, activationKey, computerID, computerKey,
                    false, false,
                    out var serializedLicense);

                ILicenseInfo licenseInfo = new LicenseInfo();
                string errorResult = string.Empty;
                // ParseResults fills errorResult when it returns false, and that text is what gets
                // logged as the release error.
                if (!license.ParseResults(serializedLicense, ref licenseInfo, ref errorResult))
                {
                    IsApp.m_evtLog.WriteError($"Release failed: {activationKey}, ComputerID: {computerID}, Error: {errorResult}", 5732, EventSource);
                    return false;
                }

                IsApp.m_evtLog.WriteInformation($"Release succeeded: {activationKey}, ComputerID: {computerID}", 5733, EventSource);
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the release or parse step is logged and turned into false, so
                // it never reaches the per-row handlers in the callers.
                IsApp.m_evtLog.WriteException(ex, $"Release error for {activationKey}, ComputerID: {computerID}", 5734, EventSource);
                return false;
            }
        }
    }
}
