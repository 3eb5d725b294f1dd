/*
 * Finds cloud-model activations that have gone inactive past a minute threshold and returns each
 * one to the license service, reporting how many succeeded and failed. ReclaimInactiveLicenses
 * builds one QlmLicense from the constructor's URL and keys, then runs a concurrent pass and a
 * named-user pass in that order. Each pass sends a filtered query, loads the returned rows and
 * calls ReclaimOneLicense per row. The two ReclaimResult values are added together. Every step
 * writes to the shared IsApp event log.
 */
using System;
using System.Data;
using IsUtils;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Summary result of a reclamation run.
    /// </summary>
    public readonly struct ReclaimResult
    {
        /// <summary>
        /// Counts only rows that reached a reclaim attempt. Query failures and skipped rows add
        /// nothing.
        /// </summary>
        public int Reclaimed { get; }
        public int Failed    { get; }
        /// <summary>
        /// Derived on each read, e.g. 3 reclaimed plus 1 failed gives a Total of 4.
        /// </summary>
        public int Total     => Reclaimed + Failed;

        public ReclaimResult(int reclaimed, int failed)
        {
            Reclaimed = reclaimed;
            Failed    = failed;
        }

        /// <summary>
        /// Adds the fields one by one, e.g. (3,1) + (2,0) = (5,1). This is how the two passes are
        /// combined.
        /// </summary>
        public static ReclaimResult operator +(ReclaimResult a, ReclaimResult b) =>
            new ReclaimResult(a.Reclaimed + b.Reclaimed, a.Failed + b.Failed);
    }

    public class QlmCloudFloatingLicenseManager
    {
        private const string ClassName = "QlmCloudFloatingLicenseManager";

        // SQL fragment for cloud models
        private const string CloudModelFilter =
            "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')";

        private const string SqlViewLicenseInfo  = "qryLicenseInfo";
        private const string SqlViewActivationLog = "qryActivationLog";

        private const string ColLicenseID = "LicenseID";
        private const string ColID        = "ID";

        private const int AppPageSize = 1000;

        private readonly string _webServiceUrl;
        private readonly string _commEncKey;
        private readonly string _adminEncKey;
        private readonly int    _inactivityMinutes;
        private readonly string _sqlQuote;

        public QlmCloudFloatingLicenseManager(
            string webServiceUrl,
            string communicationEncryptionKey,
            string adminEncryptionKey,
            int    inactivityThresholdInMinutes,
            string sqlDateQuote = "'")
        {
            _webServiceUrl      = webServiceUrl;
            _commEncKey         = communicationEncryptionKey;
            _adminEncKey        = adminEncryptionKey;
            _inactivityMinutes  = inactivityThresholdInMinutes;
            // A null or empty quote falls back to a single quote. The quote wraps each date
            // literal in the filters, so "#" would give #MM-dd-yyyy HH:mm:ss# instead.
            _sqlQuote           = string.IsNullOrEmpty(sqlDateQuote) ? "'" : sqlDateQuote;
        }

        /// <summary>
        /// Checks all cloud floating license types for inactive activations and reclaims them.
        /// </summary>
        public ReclaimResult ReclaimInactiveLicenses()
        {
            IsEventLog evtLog = IsApp.m_evtLog;
            evtLog.LogInfo(
                $"ReclaimInactiveCloudLicenses entered (threshold: {_inactivityMinutes} minutes)",
                5700, "ReclaimInactiveLicenses");

            ReclaimResult totalResult = new ReclaimResult(0, 0);
            // Declared outside the try so the finally block can dispose it even when construction
            // or a later step throws.
            QlmLicense? license = null;
            try
            {
                license = new QlmLicense();
                license.AdminEncryptionKey = _adminEncKey;
                license.EncryptionKey = _commEncKey;
                license.ServiceURL = _webServiceUrl;

                // With a 30-minute threshold at 10:00 UTC the cutoff is 09:30 UTC. Activity older
                // than that counts as inactive. A negative threshold would move the cutoff into
                // the future.
                DateTime cutOffDate = DateTime.UtcNow.AddMinutes(-_inactivityMinutes);
                // Both dates use the same month-first pattern so the two filter comparisons match.
                // nowSql is read a moment after cutOffDate, not from the same instant.
                string cutOffDateSql  = cutOffDate.ToString("MM-dd-yyyy HH:mm:ss");
                string nowSql         = DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss");

                // The passes run in sequence on the same license object. If the first throws, the
                // second is skipped and totalResult keeps only what was already added.
                totalResult += ReclaimConcurrentLicenses(license, cutOffDateSql, nowSql);
                totalResult += ReclaimNamedUserLicenses(license, cutOffDateSql, nowSql);
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller still gets the partial
                // totals.
                evtLog.LogException(ex,
                    "ReclaimInactiveLicenses exception: " + ex.Message, 5705, "ReclaimInactiveLicenses");
            }
            finally
            {
                QlmLicense? cleanupLic = license;
                if (cleanupLic != null)
                    cleanupLic.Dispose();
            }

            evtLog.LogInfo(
                $"ReclaimInactiveCloudLicenses complete - Total Reclaimed: {totalResult.Reclaimed}, Total Failed: {totalResult.Failed}",
                5706, "ReclaimInactiveLicenses");

            return totalResult;
        }

        // ------------------------------------------------------------------
        // Private helpers
        // ------------------------------------------------------------------

        private ReclaimResult ReclaimConcurrentLicenses(
            QlmLicense license,
            string     cutOffDateSql,
            string     nowSql)
        {
            IsEventLog evtLog = IsApp.m_evtLog;
            // Selects rows whose last access is before the cutoff and whose expiry is still in the
            // future. Already-expired licenses are left alone.
            string sqlFilter =
                $"{SqlViewLicenseInfo}.LastAccessedDate < {_sqlQuote}{cutOffDateSql}{_sqlQuote} AND ExpiryDate > {_sqlQuote}{nowSql}{_sqlQuote}";

            evtLog.LogInfo("ReclaimConcurrentLicenses: Processing Concurrent ActivationLog reclamation loop",
                5707, "ReclaimInactiveLicenses");

            string sqlResult = string.Empty;
            string errDescription = string.Empty;

            if (!license.SendAPFQuery(
                _webServiceUrl, "repository=|source=qlmcloudadminservice|results-format=formatted",
                CloudModelFilter, 1000, sqlFilter, ref sqlResult, ref errDescription))
            {
                evtLog.LogWarning(
                    "ReclaimConcurrentLicenses SendAPFQuery failed: " + errDescription,
                    5708, "ReclaimInactiveLicenses");
                // default is (0,0), so a failed query is logged but not counted as a failure.
                return default;
            }

            // A null result and an empty result are handled the same way below, so a query that
            // returns nothing and one that cannot be parsed look the same.
            DataRowCollection? rows = license.GetDataRowCollection(sqlResult);

            if (rows == null || rows.Count == 0)
            {
                evtLog.LogInfo(
                    "ReclaimConcurrentLicenses: Concurrent loop - either none to reclaim or query failed.",
                    5709, "ReclaimInactiveLicenses");
                return default;
            }

            evtLog.LogInfo(
                $"ReclaimConcurrentLicenses: Processing {rows.Count} concurrent cloud license(s) to reclaim.",
                5710, "ReclaimInactiveLicenses");

            int reclaimed = 0, failed = 0;
            foreach (DataRow row in rows)
            {
                try
                {
                    LicenseInfo licenseInfo = new LicenseInfo();
                    licenseInfo.Load(row);

                    // The license's ComputerKey is passed as the user key and its ComputerID as
                    // the host name.
                    if (ReclaimOneLicense(license, licenseInfo.ActivationKey, licenseInfo.ComputerKey,
                        licenseInfo.ComputerID, licenseInfo.LastAccessedDate))
                        reclaimed++;
                    else
                        failed++;
                }
                catch (Exception ex)
                {
                    // A row that throws while loading or reclaiming counts as failed, and the loop
                    // moves on to the remaining rows.
                    failed++;
                    IsApp.m_evtLog.LogException(ex,
                        "ReclaimConcurrentLicenses: exception processing license: " + ex.Message,
                        5711, "ReclaimInactiveLicenses");
                }
            }

            return new ReclaimResult(reclaimed, failed);
        }

        private ReclaimResult ReclaimNamedUserLicenses(
            QlmLicense license,
            string     cutOffDateSql,
            string     nowSql)
        {
            IsEventLog evtLog = IsApp.m_evtLog;
            // Same as the concurrent filter, but inactivity is measured by the activation log's
            // LastCheckIn instead of LastAccessedDate.
            string sqlFilter =
                $"{SqlViewActivationLog}.LastCheckIn < {_sqlQuote}{cutOffDateSql}{_sqlQuote} AND ExpiryDate > {_sqlQuote}{nowSql}{_sqlQuote}";

            evtLog.LogInfo("ReclaimNamedUserLicenses: Processing Named User ActivationLog reclamation loop",
                5715, "ReclaimInactiveLicenses");

            string sqlResult = string.Empty;
            string errDescription = string.Empty;

            if (!license.SendAPFQuery(
                _webServiceUrl, "repository=|source=qlmcloudadminservice|results-format=formatted",
                CloudModelFilter, 1000, sqlFilter, ref sqlResult, ref errDescription))
            {
                evtLog.LogWarning(
                    "ReclaimNamedUserLicenses SendAPFQuery failed: " + errDescription,
                    5716, "ReclaimInactiveLicenses");
                return default;
            }

            DataRowCollection? rows = license.GetDataRowCollection(sqlResult);

            if (rows == null || rows.Count == 0)
            {
                evtLog.LogInfo(
                    "ReclaimNamedUserLicenses: Named user inactivity loop -  either none to reclaim or query failed.",
                    5717, "ReclaimInactiveLicenses");
                return default;
            }

            evtLog.LogInfo(
                $"ReclaimNamedUserLicenses: Processing {rows.Count} named user licenses to reclaim.",
                5718, "ReclaimInactiveLicenses");

            int reclaimed    = 0, failed = 0;
            foreach (DataRow row in rows)
            {
                try
                {
                    ActivationLog activation = new ActivationLog(row);

                    // A row with no activation key is skipped without being counted, so Total can
                    // be smaller than the number of rows returned.
                    if (string.IsNullOrEmpty(activation.ActivationKey))
                        continue;

                    if (ReclaimOneLicense(license, activation.ActivationKey, activation.ComputerKey,
                        activation.ComputerID, activation.LastCheckIn))
                        reclaimed++;
                    else
                        failed++;
                }
                catch (Exception ex)
                {
                    failed++;
                    IsApp.m_evtLog.LogException(ex,
                        "ReclaimNamedUserLicenses: exception processing activation: " + ex.Message,
                        5719, "ReclaimInactiveLicenses");
                }
            }

            return new ReclaimResult(reclaimed, failed);
        }

        /// <summary>
        /// Returns true only when the return call completes and its result is read as a success. A
        /// missing identity, a failed interpretation or any exception gives false.
        /// </summary>
        private bool ReclaimOneLicense(
            QlmLicense          license,
            string              ident,
            string              userKey,
            string              hostName,
            DateTime            lastActiveUtc)
        {
            // At least one of userKey or hostName must be set to identify the activation. With
            // both empty, the return is never sent and the row counts as failed.
            if (string.IsNullOrEmpty(userKey) && string.IsNullOrEmpty(hostName))
            {
                IsApp.m_evtLog.LogError(
                    "ReclaimOneLicense: No identification key found for activation " + ident + ". Skipping.",
                    5730, "ReclaimInactiveLicenses");
                return false;
            }

            IsApp.m_evtLog.LogInfo(
                $"ReclaimOneLicense: Reclaiming {ident} UserKey={userKey} LastActive={lastActiveUtc:o}",
                5731, "ReclaimInactiveLicenses");

            try
            {
                string? errDescription = null;
                // The service response comes back through errDescription. It is not checked here
                // but passed straight on to InterpretReturnLicenseResult, which decides success.
                UtilityLibrary.SendReturnLicense(license, _webServiceUrl, ident, userKey, hostName, false, false, ref errDescription);

                ILicenseInfo retInfo = new LicenseInfo();
                string retErrStr = string.Empty;
                // retErrStr holds the reason reported when the interpretation fails, and it is
                // written to the warning below.
                if (!UtilityLibrary.InterpretReturnLicenseResult(license, errDescription, ref retInfo, ref retErrStr))
                {
                    IsApp.m_evtLog.LogWarning(
                        $"ReclaimOneLicense: Return failed for {ident}/{userKey}: {retErrStr}",
                        5732, "ReclaimInactiveLicenses");
                    return false;
                }

                IsApp.m_evtLog.LogInfo(
                    $"ReclaimOneLicense: Reclaimed {ident}/{userKey}",
                    5733, "ReclaimInactiveLicenses");
                return true;
            }
            catch (Exception ex)
            {
                IsApp.m_evtLog.LogException(ex,
                    $"ReclaimOneLicense: exception reclaiming {ident}/{userKey}", 5734, "ReclaimInactiveLicenses");
                return false;
            }
        }
    }
}
