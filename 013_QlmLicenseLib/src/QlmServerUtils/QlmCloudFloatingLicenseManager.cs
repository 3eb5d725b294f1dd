/*
 * Finds cloud-model floating seats whose last recorded activity is older than a configured number
 * of minutes, and releases each of them through the license web service while counting successes
 * and failures. ReclaimInactiveLicenses sets up one QlmLicense with the URL and both keys, and
 * computes the UTC cutoff and current-time strings once. It then queries license-info records and
 * activation-log records, in that order, sharing that license object and those timestamps. Every
 * matching row goes through ReleaseSeat, whose answer from ParseResults decides success, and the
 * per-source counts are merged with ReclaimResult's addition operator.
 */
using System;
using System.Data;
using QlmAccessLib;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Immutable result of a cloud license reclaim operation.
    /// </summary>
    public readonly struct ReclaimResult
    {
        /// <summary>
        /// The default value has both counts at zero, which is what each reclaim method returns
        /// when its query fails or finds no rows, so such a source adds nothing when results are
        /// summed.
        /// </summary>
        public ReclaimResult(int reclaimed, int failed)
        {
            Reclaimed = reclaimed;
            Failed = failed;
        }

        public int Reclaimed { get; }
        public int Failed { get; }
        /// <summary>
        /// Counts every attempted release, for example 3 reclaimed and 2 failed give 5;
        /// activation-log rows skipped for an empty activation key are in neither count.
        /// </summary>
        public int Total => Reclaimed + Failed;

        /// <summary>
        /// Adds field by field, so (2 reclaimed, 1 failed) plus (3, 0) gives (5, 1); this is how
        /// the two sources' results are merged.
        /// </summary>
        public static ReclaimResult operator +(ReclaimResult a, ReclaimResult b) =>
            new ReclaimResult(a.Reclaimed + b.Reclaimed, a.Failed + b.Failed);
    }

    /// <summary>
    /// Reclaims inactive floating seats from cloud-managed licenses
    /// (permanent_cloud, trial_cloud, subscription_cloud).
    ///
    /// Inactive seats are looked up in two sources:
    ///   1. qryLicenseInfo records.
    ///   2. qryActivationLog records.
    ///
    /// Each inactive seat is released through the license web service.
    /// </summary>
    public class QlmCloudFloatingLicenseManager
    {
        private const string TAG = "QlmCloudFloatingLicenseManager";

        /// <summary>
        /// Prefix shared by both queries, with each source appending its own date conditions after
        /// an AND.
        /// </summary>
        private const string CLOUD_LICENSE_FILTER =
            "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')";

        private const string ALIAS_LICENSE_INFO   = "qryLicenseInfo";
        private const string ALIAS_ACTIVATION_LOG = "qryActivationLog";

        /// <summary>
        /// Key field passed to GetRecordset together with the license-info alias; the
        /// activation-log alias uses ID instead.
        /// </summary>
        private const string FIELD_LICENSE_ID_LI  = "LicenseID";
        private const string FIELD_ID_AL          = "ID";

        /// <summary>Per-query paging chunk size.</summary>
        private const int PAGE_SIZE = 1000;

        private readonly string m_webServiceUrl;
        private readonly string m_adminEncryptionKey;
        private readonly string m_communicationEncryptionKey;
        private readonly int m_inactivityThresholdInMinutes;
        /// <summary>
        /// Wraps each date literal placed in the query strings; a null or empty constructor
        /// argument falls back to a single quote.
        /// </summary>
        private readonly string m_sqlDateQuote;

        /// <summary>
        /// Create a new cloud-license reclaimer.
        /// </summary>
        /// <param name="webServiceUrl">
        /// URL of the license web service.
        /// </param>
        /// <param name="communicationEncryptionKey">
        /// Key used to encrypt the communication with the server.
        /// Must match the key configured on the server side.
        /// </param>
        /// <param name="adminEncryptionKey">
        /// Administration encryption key of the license server.
        /// </param>
        /// <param name="inactivityThresholdInMinutes">
        /// Minimum number of minutes without activity before a cloud seat is
        /// considered inactive and eligible for reclamation.
        /// </param>
        public QlmCloudFloatingLicenseManager(
            string webServiceUrl,
            string communicationEncryptionKey,
            string adminEncryptionKey,
            int    inactivityThresholdInMinutes,
            string sqlDateQuote = "'")
        {
            m_webServiceUrl                = webServiceUrl;
            m_communicationEncryptionKey   = communicationEncryptionKey;
            m_adminEncryptionKey           = adminEncryptionKey;
            m_inactivityThresholdInMinutes = inactivityThresholdInMinutes;
            m_sqlDateQuote                 = string.IsNullOrEmpty(sqlDateQuote) ? "'" : sqlDateQuote;
        }

        /// <summary>
        /// Finds all inactive floating seats across the three cloud license models,
        /// then releases each one through the license web service.
        /// </summary>
        public ReclaimResult ReclaimInactiveLicenses()
        {
            const string FUNC = nameof(ReclaimInactiveLicenses);

            IsUtils.IsApp.m_evtLog.Info($"{FUNC} - inactiveThreshold:{m_inactivityThresholdInMinutes}", 5700, FUNC);

            // Starting from zero means an exception before either source leaves 0/0, while one
            // thrown during the second source keeps the counts already added from the first.
            ReclaimResult          result  = default;
            QlmLicenseLib.QlmLicense license = null;

            try
            {
                license = QlmAspServiceAccessor.CreateQlmLicense();
                license.AdminEncryptionKey = m_adminEncryptionKey;
                license.CommunicationEncryptionKey = m_communicationEncryptionKey;
                license.WebServiceUrl = m_webServiceUrl;

                // With a threshold of 30 and a current UTC time of 12:00:00, this gives "…
                // 11:30:00", and seats last active before that are eligible; a threshold of 0
                // makes the cutoff the current moment.
                string threshold   = DateTime.UtcNow.AddMinutes(-m_inactivityThresholdInMinutes)
                                             .ToString("yyyy-MM-dd HH:mm:ss");
                // Used only to leave out licenses whose expiry date has already passed; it is read
                // separately, so it can be a little later than the time the cutoff was based on.
                string currentTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");

                // Both sources get the same license object and the same cutoff strings, so one run
                // applies a single consistent time window.
                result += ReclaimFromLicenseInfo(license, threshold, currentTime);
                result += ReclaimFromActivationLog(license, threshold, currentTime);
            }
            catch (Exception ex)
            {
                // Any exception escaping either source is logged here and swallowed, so the method
                // still logs and returns the partial result.
                IsUtils.IsApp.m_evtLog.Error(ex, $"{FUNC} - unexpected error: {ex.Message}", 5705, FUNC);
            }
            finally
            {
                // Runs even after an exception, releasing the license object created above.
                if (license != null)
                    license.Dispose();
            }

            IsUtils.IsApp.m_evtLog.Info($"{FUNC} - result reclaimed:{result.Reclaimed} failed:{result.Failed}", 5706, FUNC);

            return result;
        }

        // ------------------------------------------------------------------ private

        /// <summary>
        /// Source 1 — qryLicenseInfo.
        /// Queries for inactive seats, then releases each one. Cursor-paged.
        /// </summary>
        private ReclaimResult ReclaimFromLicenseInfo(
            QlmLicenseLib.QlmLicense license, string threshold, string currentTime)
        {
            const string FUNC = nameof(ReclaimFromLicenseInfo);

            // Matches seats with a recorded LastOccurrence before the cutoff whose license either
            // has no expiry date or expires after now; for example, a seat last seen at 11:00 with
            // a 11:30 cutoff and no expiry is selected.
            string query = $"{CLOUD_LICENSE_FILTER} AND [LastOccurrence] IS NOT NULL AND [LastOccurrence] < " +
                           $"{m_sqlDateQuote}{threshold}{m_sqlDateQuote} AND ([ExpiryDate] IS NULL OR [ExpiryDate] > " +
                           $"{m_sqlDateQuote}{currentTime}{m_sqlDateQuote})";

            IsUtils.IsApp.m_evtLog.Info($"{FUNC} - querying inactive licenses", 5707, FUNC);

            // GetRecordset fills paging through ref, and that same value is handed to GetDataRows
            // to read the rows back.
            string paging = string.Empty;
            string errMsg = string.Empty;

            if (!IsUtils.IsApp.GetRecordset(license, m_webServiceUrl, ALIAS_LICENSE_INFO, FIELD_LICENSE_ID_LI,
                                            PAGE_SIZE, query, ref paging, ref errMsg))
            {
                IsUtils.IsApp.m_evtLog.Error($"{FUNC} - restql failed: {errMsg}", 5708, FUNC);
                // A failed query yields 0/0, so it does not appear in the failed count.
                return default;
            }

            DataRowCollection rows = IsUtils.IsApp.GetDataRows(license, paging);

            if (rows == null || rows.Count == 0)
            {
                IsUtils.IsApp.m_evtLog.Info($"{FUNC} - no inactive licenses found", 5709, FUNC);
                return default;
            }

            IsUtils.IsApp.m_evtLog.Info($"{FUNC} - found {rows.Count} inactive license(s)", 5710, FUNC);

            int reclaimed = 0;
            int failed    = 0;

            foreach (DataRow row in rows)
            {
                try
                {
                    // Each row is bound into a fresh LicenseInfo, which supplies the key, computer
                    // identifiers and last activity for the release.
                    LicenseInfo info = QlmLicenseInfoAccessor.CreateLicenseInfo();
                    IsUtils.IsApp.BindEntryFields(info, row);

                    bool result = ReleaseSeat(license, info.Activation_key, info.Processor_id,
                                              info.LicenseID, info.LastOccurrence);
                    if (result)
                        reclaimed++;
                    else
                        failed++;
                }
                catch (Exception ex)
                {
                    // An error while binding or releasing one row counts as a failure and the loop
                    // moves on to the next row.
                    failed++;
                    IsUtils.IsApp.m_evtLog.Error(ex,
                        $"{FUNC} - row error: {ex.Message}", 5711, FUNC);
                }
            }

            return new ReclaimResult(reclaimed, failed);
        }

        /// <summary>
        /// Source 2 — qryActivationLog last_active_time. Cursor-paged.
        /// </summary>
        private ReclaimResult ReclaimFromActivationLog(
            QlmLicenseLib.QlmLicense license, string threshold, string currentTime)
        {
            const string FUNC = nameof(ReclaimFromActivationLog);

            // Uses the activation log's own column names; the expiry condition here has no IS NULL
            // branch, unlike the license-info query.
            string query = $"{CLOUD_LICENSE_FILTER} AND ([last_active_time] < " +
                           $"{m_sqlDateQuote}{threshold}{m_sqlDateQuote}) AND ([expiry_date] > " +
                           $"{m_sqlDateQuote}{currentTime}{m_sqlDateQuote})";

            IsUtils.IsApp.m_evtLog.Info($"{FUNC} - querying inactive licenses", 5715, FUNC);

            string paging = string.Empty;
            string errMsg = string.Empty;

            if (!IsUtils.IsApp.GetRecordset(license, m_webServiceUrl, ALIAS_ACTIVATION_LOG, FIELD_ID_AL,
                                            PAGE_SIZE, query, ref paging, ref errMsg))
            {
                IsUtils.IsApp.m_evtLog.Error($"{FUNC} - restql failed: {errMsg}", 5716, FUNC);
                return default;
            }

            DataRowCollection rows = IsUtils.IsApp.GetDataRows(license, paging);

            if (rows == null || rows.Count == 0)
            {
                IsUtils.IsApp.m_evtLog.Info($"{FUNC} - no inactive licenses found", 5717, FUNC);
                return default;
            }

            IsUtils.IsApp.m_evtLog.Info($"{FUNC} - found {rows.Count} inactive license(s)", 5718, FUNC);

            int reclaimed = 0;
            int failed    = 0;

            foreach (DataRow row in rows)
            {
                try
                {
                    ActivationLog entry = QlmActivationLogAccessor.CreateActivationLogEntry(row);

                    // Rows without an activation key cannot be released, so they are skipped and
                    // counted as neither reclaimed nor failed.
                    if (string.IsNullOrEmpty(entry.Activation_key))
                        continue;

                    bool result = ReleaseSeat(license, entry.Activation_key, entry.Processor_id,
                                              entry.License_id, entry.Last_active_time);
                    if (result)
                        reclaimed++;
                    else
                        failed++;
                }
                catch (Exception ex)
                {
                    failed++;
                    IsUtils.IsApp.m_evtLog.Error(ex,
                        $"{FUNC} - row error: {ex.Message}", 5719, FUNC);
                }
            }

            return new ReclaimResult(reclaimed, failed);
        }

        /// <summary>
        /// Releases one seat through the license web service and checks the
        /// server's answer. Returns true when the release succeeded.
        /// </summary>
        private bool ReleaseSeat(
            QlmLicenseLib.QlmLicense license, string activationKey, string processorId,
            string licenseId, DateTime lastActivity)
        {
            const string FUNC = nameof(ReleaseSeat);

            // At least one of the processor id or license id must be present to name the computer;
            // if both are empty, the caller counts a failure.
            if (string.IsNullOrEmpty(processorId) && string.IsNullOrEmpty(licenseId))
            {
                IsUtils.IsApp.m_evtLog.Warning(
                    FUNC + " - skipped key:" + activationKey + " (no computer identifier)", 5730, FUNC);
                return false;
            }

            IsUtils.IsApp.m_evtLog.Info(
                $"{FUNC} - releasing key:{activationKey} computer:{processorId} lastActivity:{lastActivity:yyyy-MM-dd HH:mm:ss}.",
                5731, FUNC);

            try
            {
                string response = null;
                // The server's reply is returned through the ref response string and is then
                // checked below.
                license.ReleaseLicense(m_webServiceUrl, activationKey, processorId, licenseId, false, false, ref response);

                ILicenseInfo licenseInfo = QlmLicenseInfoAccessor.CreateLicenseInfo();
                string message = string.Empty;

                // Success is decided by parsing the server's answer, not by the call above
                // returning; message receives the reason when parsing reports failure.
                if (!license.ParseResults(response, ref licenseInfo, ref message))
                {
                    IsUtils.IsApp.m_evtLog.Error(
                        $"{FUNC} - release failed key:{activationKey} computer:{processorId} error:{message}",
                        5732, FUNC);
                    return false;
                }

                IsUtils.IsApp.m_evtLog.Info(
                    $"{FUNC} - released key:{activationKey} computer:{processorId}.", 5733, FUNC);
                return true;
            }
            catch (Exception ex)
            {
                // Returning false here makes the caller count a failure instead of stopping the
                // loop over the remaining rows.
                IsUtils.IsApp.m_evtLog.Error(ex,
                    $"{FUNC} - release error key:{activationKey} computer:{processorId}.", 5734, FUNC);
                return false;
            }
        }
    }
}
