/*
 * Reclaims cloud licenses whose activations have gone quiet. ReclaimInactiveLicenses builds one
 * admin-configured QlmLicense client and derives a cutoff time from the inactivity threshold. It
 * then runs two passes, and each pass queries the cloud through QlmCloudHelper, turns the returned
 * XML into rows and calls UpdateSingleLicense once per row. The first pass selects licenses with
 * no activation newer than the cutoff, and the second selects activation-log records last active
 * at or before it. Both passes share the one client, which is disposed at the end, and their
 * ReclaimResult counts are summed.
 */
using QlmLicenseLib;
using System;
using System.Data;

namespace QlmServerUtils
{
    public class QlmCloudFloatingLicenseManager
    {
        private const string LOG_SOURCE = nameof(QlmCloudFloatingLicenseManager);

        /// <summary>
        /// Only these three license models are considered by the first pass; the fragment starts
        /// its WHERE clause verbatim.
        /// </summary>
        private const string CLOUD_LICENSE_FILTER =
            "LicenseModel IN ('permanent_cloud', 'trial_cloud', 'subscription_cloud')";

        private const string LICENSE_VIEW = "qryLicenseInfo";
        private const string ACTIVATION_LOG_VIEW = "qryActivationLog";
        private const string LICENSE_ID_COLUMN = "LicenseID";
        private const string ID_COLUMN = "ID";
        private const int PAGE_SIZE = 1000;

        private readonly string _webServiceUrl;
        private readonly string _communicationKey;
        private readonly string _adminKey;
        private readonly int _inactivityThreshold;
        /// <summary>
        /// Placed before and after every date literal in both filters.
        /// </summary>
        private readonly string _sQlmDateQuot;

        public QlmCloudFloatingLicenseManager(
            string webServiceUrl,
            string communicationEncryptionKey,
            string adminEncryptionKey,
            int inactivityThresholdInMinutes,
            string sqlDateQuote = "'")
        {
            _webServiceUrl        = webServiceUrl;
            _communicationKey     = communicationEncryptionKey;
            _adminKey             = adminEncryptionKey;
            _inactivityThreshold  = inactivityThresholdInMinutes;
            // A null, empty or whitespace quote falls back to a single quote.
            _sQlmDateQuot         = string.IsNullOrWhiteSpace(sqlDateQuote) ? "'" : sqlDateQuote;
        }

        /// <summary>
        /// Exceptions from setup or from either pass are logged, not propagated, and the counts
        /// gathered so far are returned.
        /// </summary>
        public ReclaimResult ReclaimInactiveLicenses()
        {
            IsUtils.IsApp.m_evtLog.LogEvent($"Starting cloud license reclaim — threshold: {_inactivityThreshold} min.",
                5700, LOG_SOURCE);

            var total    = new ReclaimResult();
            QlmLicenseLib.QlmLicense QlmLicense = null;

            try
            {
                QlmLicense = new QlmLicenseLib.QlmLicense();
                // Keys and URL are set first because both passes and UpdateSingleLicense reuse
                // this one configured client.
                QlmLicense.SetEncryptionPassword(_adminKey);
                QlmLicense.WebServiceUrl = _webServiceUrl;
                QlmLicense.SetCommunicationEncryptionPassword(_communicationKey);

                // Example: with a threshold of 30, cutoffTime is the current local time minus 30
                // minutes; it and the current time are formatted to whole seconds for embedding in
                // SQL text.
                var cutoffTime = DateTime.Now.AddMinutes(-_inactivityThreshold);
                string cutoffSql   = cutoffTime.ToString("yyyy-MM-dd HH:mm:ss");
                string filterNowSql = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                // If the second pass throws, the first pass's counts are already stored in total
                // and are still reported.
                total = total + ReclaimCloudLicenses(QlmLicense, cutoffSql, filterNowSql);
                total = total + ReclaimCloudTrialLicenses(QlmLicense, cutoffSql, filterNowSql);
            }
            catch (Exception ex)
            {
                IsUtils.IsApp.m_evtLog.LogException(ex, "Reclaim aborted: " + ExceptionHelper.GetFullErrorMessage(ex),
                    5705, LOG_SOURCE);
            }
            finally
            {
                // Runs even after an exception, so the client is released on every path through
                // the try.
                if (QlmLicense != null) QlmLicense.Dispose();
            }

            IsUtils.IsApp.m_evtLog.LogEvent(
                $"Cloud reclaim finished — Reclaimed: {total.Reclaimed}, Failed: {total.Failed}.",
                5706, LOG_SOURCE);

            return total;
        }

        // ── Per-category drivers ───────────────────────────────────────────

        private ReclaimResult ReclaimCloudLicenses(
            QlmLicenseLib.QlmLicense QlmLicense,
            string cutoffSql,
            string filterNowSql)
        {
            // First pass: licenses from the license view.
            var result = new ReclaimResult();

            // Keeps licenses in the cloud models that have no ActivationLog entry with LastActive
            // after the cutoff and that have no expiry date or one still in the future.
            string whereClause = $"{CLOUD_LICENSE_FILTER} AND LicenseID NOT IN (Select LicenseID From ActivationLog WHERE LastActive > {_sQlmDateQuot}{cutoffSql}{_sQlmDateQuot}) AND (ExpiryDate IS NULL OR ExpiryDate > {_sQlmDateQuot}{filterNowSql}{_sQlmDateQuot})";

            IsUtils.IsApp.m_evtLog.LogEvent("Fetching LicenseID, ID from Cloud", 5707, LOG_SOURCE);
            string xmlData = string.Empty;
            string errorMsg = string.Empty;
            // A failed select ends the pass with zero counts, so a query error does not show up as
            // failed licenses.
            if (!QlmCloudHelper.ExecuteCloudSqlSelectCmd(
                QlmLicense, _webServiceUrl, LICENSE_VIEW, LICENSE_ID_COLUMN, PAGE_SIZE,
                whereClause, ref xmlData, ref errorMsg))
            {
                IsUtils.IsApp.m_evtLog.LogError("License fetch failed: " + errorMsg, 5708, LOG_SOURCE);
                return result;
            }

            DataRowCollection? licenses = QlmLicenseHelper.ConvertXmlToDataRows(QlmLicense, xmlData);
            // A null or empty row set likewise ends the pass with zero counts.
            if (licenses == null || licenses.Count == 0)
            {
                IsUtils.IsApp.m_evtLog.LogEvent("No license records returned from cloud.", 5709, LOG_SOURCE);
                return result;
            }
            IsUtils.IsApp.m_evtLog.LogEvent($"Reclaim: Found {licenses.Count} inactive cloud licenses to reclaim.", 5710, LOG_SOURCE);

            // Each row is handled on its own, so an exception while reading or updating one row
            // counts it as failed and the loop goes on.
            foreach (DataRow row in licenses)
            {
                try
                {
                    LicenseInfo licenseInfo = new LicenseInfo();
                    QlmLicenseHelper.ReadLicenseInfo(licenseInfo, row);
                    // ReclaimResult is immutable, so each outcome replaces result with a new value
                    // that carries the incremented counter.
                    if (UpdateSingleLicense(QlmLicense, licenseInfo.ID, licenseInfo.LicensedCompany, licenseInfo.LicenseName, licenseInfo.IssuedDate))
                        result = new ReclaimResult(result.Reclaimed + 1, result.Failed);
                    else
                        result = new ReclaimResult(result.Reclaimed, result.Failed + 1);
                }
                catch (Exception rowEx)
                {
                    result = new ReclaimResult(result.Reclaimed, result.Failed + 1);
                    IsUtils.IsApp.m_evtLog.LogException(rowEx, "Reclaim row failed: " + ExceptionHelper.GetFullErrorMessage(rowEx), 5711, LOG_SOURCE);
                }
            }
            return result;
        }

        private ReclaimResult ReclaimCloudTrialLicenses(
          QlmLicenseLib.QlmLicense QlmLicense,
          string cutoffSql,
          string filterNowSql)
        {
            const string trialFilter = "activationmodel = 'TRIALKEY' and (licensemodel = 'cloudtrial')";

            // Second pass: records from the activation log view, keyed by ID.
            ReclaimResult result = new ReclaimResult();

            // Keeps trial-filter rows whose LastActive is at or before the cutoff and whose
            // StartDate is not later than now.
            string srchString = $"{trialFilter} and (LastActive <= {_sQlmDateQuot}{cutoffSql}{_sQlmDateQuot}) and (StartDate <= {_sQlmDateQuot}{filterNowSql}{_sQlmDateQuot})";

            IsUtils.IsApp.m_evtLog.LogEvent("Cloud trial license reclaim: fetching activation log records from cloud.", 5715, LOG_SOURCE);
            string xmlData = string.Empty;
            string errorMsg = string.Empty;
            if (!QlmCloudHelper.ExecuteCloudSqlSelectCmd(
                QlmLicense, _webServiceUrl, ACTIVATION_LOG_VIEW, ID_COLUMN, PAGE_SIZE,
                srchString, ref xmlData, ref errorMsg))
            {
                IsUtils.IsApp.m_evtLog.LogError("Failed to get activation log from cloud: " + errorMsg, 5716, LOG_SOURCE);
                return result;
            }

            DataRowCollection? licenses = QlmLicenseHelper.ConvertXmlToDataRows(QlmLicense, xmlData);
            if (licenses == null || licenses.Count == 0)
            {
                IsUtils.IsApp.m_evtLog.LogEvent("Cloud License license reclaim: No licenses found.", 5717, LOG_SOURCE);
                return result;
            }
            IsUtils.IsApp.m_evtLog.LogEvent($"Cloud license license reclaim: Found {licenses.Count} licenses to reclaim.", 5718, LOG_SOURCE);

            foreach (System.Data.DataRow row in licenses)
            {
                try
                {
                    ActivationLog log = QlmLicenseHelper.ReadActivationLog(row);

                    string? pid = log.ID;

                    // Rows without an ID are skipped and go into neither counter, so Total can be
                    // lower than the number of rows fetched.
                    if (string.IsNullOrEmpty(pid))
                    {
                        continue;
                    }
                    // Here MachineName and UserName fill the company and name arguments, and
                    // LastActive fills the date, which UpdateSingleLicense only writes to the log.
                    if (UpdateSingleLicense(QlmLicense, log.ID, log.MachineName, log.UserName, log.LastActive))
                    {
                        result = new ReclaimResult(result.Reclaimed + 1, result.Failed);
                    }
                    else
                    {
                        result = new ReclaimResult(result.Reclaimed, result.Failed + 1);
                    }
                }
                catch (Exception rowEx)
                {
                    result = new ReclaimResult(result.Reclaimed, result.Failed + 1);
                    IsUtils.IsApp.m_evtLog.LogException(rowEx, "Reclaim row failed: " + ExceptionHelper.GetFullErrorMessage(rowEx), 5719, LOG_SOURCE);
                }
            }
            return result;
        }

        // ── Low-level cloud helpers ────────────────────────────────────────

        private bool UpdateSingleLicense(
           QlmLicenseLib.QlmLicense license,
           string licenseId,
           string? licensedCompany,
           string? licenseName,
           DateTime issuedDate)
        {
            // Returns false without contacting the cloud when both company and name are null or
            // empty, and the caller counts that as a failure.
            if (string.IsNullOrEmpty(licensedCompany) && string.IsNullOrEmpty(licenseName))
            {
                IsUtils.IsApp.m_evtLog.LogWarning(
                     "Licensed company and license name are empty for " + licenseId + ". Update skipped.",
                     5730, LOG_SOURCE);
                return false;
            }
            IsUtils.IsApp.m_evtLog.LogEvent($"Updating license {licenseId} with company '{licensedCompany}', issued {issuedDate:yyyy-MM-dd HH:mm:ss}.", 5731, LOG_SOURCE);

            string? response = null;
            try
            {
                // The raw response comes back through the ref argument, and success is judged by
                // ParseResults on that response.
                QlmCloudHelper.UpdateLicenseSettings(license, _webServiceUrl, licenseId, licensedCompany, licenseName, false, false, ref response);
                ILicenseInfo licenseInfo = new LicenseInfo();
                string message = string.Empty;
                if (!license.ParseResults(response, ref licenseInfo, ref message))
                {
                    IsUtils.IsApp.m_evtLog.LogError($"Failed to update license {licenseId} with company '{licensedCompany}'. Check the encryption keys. {message}", 5732, LOG_SOURCE);
                    return false;
                }
                IsUtils.IsApp.m_evtLog.LogEvent($"License {licenseId} with company '{licensedCompany}' updated.", 5733, LOG_SOURCE);
                return true;
            }
            catch (Exception ex)
            {
                // Exceptions are caught here so callers only ever see true or false from this
                // method.
                IsUtils.IsApp.m_evtLog.LogException(ex, $"Updating license {licenseId} with company '{licensedCompany}' failed.", 5734, LOG_SOURCE);
                return false;
            }
        }
    }
}
