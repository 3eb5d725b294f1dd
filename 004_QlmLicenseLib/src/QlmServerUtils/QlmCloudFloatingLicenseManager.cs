/*
 * Finds cloud floating licenses on a QLM license server that have gone unused longer than a
 * configured number of minutes, and releases them. ReclaimInactiveLicenses builds one configured
 * QlmLicense client, computes a UTC cutoff and a current timestamp, and passes them to two
 * scanners: one over the license info query and one over the activation log query. Each scanner
 * fetches matching rows through a batched dataset read and takes the activation key and computer
 * identifiers from each row. It hands them to ReleaseCloudFloatingLicense, which asks the server
 * to release the license and parses the reply. Per-row outcomes are counted into ReclaimResult
 * values that are summed into one total.
 */
using IsUtils;
using QlmLicenseLib;
using System;
using System.Data;

namespace QlmServerUtils;

/// <summary>
/// Result of reclaiming inactive cloud floating licenses.
/// </summary>
public readonly struct ReclaimResult(int reclaimed, int failed)
{
    /// <summary>Number of licenses successfully reclaimed.</summary>
    public int Reclaimed { get; } = reclaimed;

    /// <summary>Number of licenses that could not be reclaimed.</summary>
    public int Failed { get; } = failed;

    /// <summary>Total number of licenses found eligible for reclamation.</summary>
    public int Total => Reclaimed + Failed;

    /// <summary>
    /// Adds the counts field by field so the two scan results can be combined with +=; for example
    /// (3,1) + (2,0) gives (5,1), whose Total is 6.
    /// </summary>
    public static ReclaimResult operator +(ReclaimResult a, ReclaimResult b)
        => new(a.Reclaimed + b.Reclaimed, a.Failed + b.Failed);
}

public partial class QlmCloudFloatingLicenseManager
{
    /// <summary>
    /// Used as the source name on every event log entry written by this class.
    /// </summary>
    private const string ClassName = nameof(QlmCloudFloatingLicenseManager);

    /// <summary>
    /// Filter identifying floating cloud license models; the server stores a licence's model as its ELicenseModel number.
    /// </summary>
    private static readonly string FloatingCloudModelFilter = $"LicenseModel IN ({(int)QlmAspService.ELicenseModel.permanent_cloud}, {(int)QlmAspService.ELicenseModel.trial_cloud}, {(int)QlmAspService.ELicenseModel.subscription_cloud})";
    /// <summary>
    /// Names of the server-side queries read through GetDataSetBatched, which pages through them by
    /// the ID column, BatchSize rows at a time.
    /// </summary>
    private const string LicenseInfoTableName = "qryLicenseInfo";
    private const string ActivationLogTableName = "qryActivationLog";
    private const string LicenseIdColumn = "LicenseID";
    private const string IdColumn = "ID";
    private const int BatchSize = 1000;

    /// <summary>
    /// Set as the client's default URL and also passed explicitly to every web service call in this
    /// class.
    /// </summary>
    private readonly string _qlmWebServiceUrl;
    private readonly string _communicationEncryptionKey;
    private readonly string _adminEncryptionKey;
    /// <summary>
    /// Not validated; zero puts the cutoff at the current time, and a negative value puts it in the
    /// future.
    /// </summary>
    private readonly int _inactivityThresholdInMinutes;
    /// <summary>
    /// Wrapped around both timestamps in the filters; with the default "'" a literal reads
    /// 'yyyy-MM-dd HH:mm:ss', and with "#" it reads #yyyy-MM-dd HH:mm:ss#.
    /// </summary>
    private readonly string _sqlDateQuote;

    /// <summary>
    /// Creates an instance of the QlmCloudFloatingLicenseManager class.
    /// </summary>
    /// <param name="webServiceUrl">URL of the QLM web service (remote URL for cloud deployments).</param>
    /// <param name="communicationEncryptionKey">Session encryption/decryption key for web service calls.</param>
    /// <param name="adminEncryptionKey">Admin encryption/decryption key for web service calls.</param>
    /// <param name="inactivityThresholdInMinutes">Minutes of inactivity before a license is eligible for reclamation.</param>
    /// <param name="sqlDateQuote">Date quote for SQL statements: "'" for most databases, "#" for MS Access.</param>
    public QlmCloudFloatingLicenseManager(string webServiceUrl, string communicationEncryptionKey,
        string adminEncryptionKey, int inactivityThresholdInMinutes, string sqlDateQuote = "'")
    {
        _qlmWebServiceUrl = webServiceUrl;
        _communicationEncryptionKey = communicationEncryptionKey;
        _adminEncryptionKey = adminEncryptionKey;
        _inactivityThresholdInMinutes = inactivityThresholdInMinutes;
        // Null or empty falls back to a single quote, so the date literals in the filters are
        // never left unquoted.
        _sqlDateQuote = string.IsNullOrEmpty(sqlDateQuote) ? "'" : sqlDateQuote;
    }

    /// <summary>
    /// Reclaims inactive cloud floating licenses based on the configured inactivity threshold.
    /// Scans both the license info table and the activation log table.
    /// </summary>
    public ReclaimResult ReclaimInactiveLicenses()
    {
        IsApp.m_evtLog.WriteInformation(
            $"Checking for inactive cloud floating licenses (threshold: {_inactivityThresholdInMinutes} minutes)...",
            5700, ClassName);

        // Starts at zero reclaimed and zero failed. If client setup or a scan throws, the
        // exception is caught below and whatever was added before it is still logged and returned.
        var result = new ReclaimResult();

        QlmLicense? qlm = null;
        try
        {
            // A fresh client is built on each call and disposed in finally, but only when its type
            // implements IDisposable.
            qlm = new QlmLicense();
            qlm.DefaultWebServiceUrl = _qlmWebServiceUrl;
            qlm.CommunicationEncryptionKey = _communicationEncryptionKey;
            qlm.AdminEncryptionKey = _adminEncryptionKey;

            // With a threshold of 30 and a current UTC time of 12:00, the cutoff is 11:30, so only
            // rows last accessed before 11:30 qualify.
            var cutoffTime = DateTime.UtcNow.AddMinutes(-_inactivityThresholdInMinutes);
            // The invariant culture and a fixed 24-hour pattern keep the literal independent of
            // the machine's locale.
            var cutoffStr = cutoffTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // Taken separately from the cutoff and used to leave out licenses that have already
            // expired.
            var nowStr = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
            // The license info scan runs first. The activation log scan still runs if the first
            // scan returns an empty result, but not if it throws.
            result += ReclaimFromLicenseInfo(qlm, cutoffStr, nowStr);
            result += ReclaimFromActivationLog(qlm, cutoffStr, nowStr);
        }
        catch (Exception ex)
        {
            IsApp.m_evtLog.WriteException(ex, $"Error reclaiming inactive cloud floating licenses: {ex.Message}",
                5705, ClassName);
        }
        finally
        {
            (qlm as IDisposable)?.Dispose();
        }

        IsApp.m_evtLog.WriteInformation(
            $"Cloud floating license reclamation complete. Reclaimed: {result.Reclaimed}, failed: {result.Failed}",
            5706, ClassName);

        return result;
    }

    /// <summary>
    /// Queries for cloud floating licenses in the license info table that have been idle
    /// for the configured threshold, then releases them.
    /// </summary>
    private ReclaimResult ReclaimFromLicenseInfo(QlmLicense qlm, string cutoffStr, string nowStr)
    {
        // Selects floating licenses of the three cloud models that are not evaluation or rental,
        // not revoked, last accessed before the cutoff and not yet expired.
        var sqlStmt = $"{FloatingCloudModelFilter} AND IsFloating = true AND LicenseStatus <> 'EVALUATION' AND LicenseStatus <> 'RENTAL' AND RevokedDate IS NULL " +
                      $"AND LastAccessedDate < {_sqlDateQuote}{cutoffStr}{_sqlDateQuote} " +
                      $"AND ExpirationDate > {_sqlDateQuote}{nowStr}{_sqlDateQuote} ";

        IsApp.m_evtLog.WriteInformation("No cloud floating licenses in license info table to check", 5707, ClassName);

        var xmlResults = string.Empty;
        var reason = string.Empty;
        // If the read fails, the reason is logged and the scan adds nothing to either the
        // reclaimed or the failed count.
        if (!qlm.GetDataSetBatched(_qlmWebServiceUrl, LicenseInfoTableName, IdColumn, BatchSize,
                                   sqlStmt, out xmlResults, out reason))
        {
            IsApp.m_evtLog.WriteError("Error reading license info dataset: " + reason, 5708, ClassName);
            return default;
        }

        var dataSet = qlm.ReadDataSet(xmlResults);

        // A null or empty dataset is treated as nothing to reclaim.
        if (dataSet == null || dataSet.Count == 0)
        {
            IsApp.m_evtLog.WriteInformation("No inactive cloud floating licenses found in license info table", 5709, ClassName);
            return default;
        }

        IsApp.m_evtLog.WriteInformation($"Found {dataSet.Count} candidate cloud floating license(s) in license info table",
            5710, ClassName);

        var reclaimed = 0;
        var failed = 0;

        // Each row is handled in its own try, so a row that throws is counted as failed and the
        // loop moves on.
        foreach (DataRow dataRow in dataSet)
        {
            try
            {
                var license = new LicenseInfo();
                license.Initialize(dataRow);

                // A row whose computer ID and computer key are both empty is not sent to the
                // server and counts as failed.
                if (ReleaseCloudFloatingLicense(qlm, license.ActivationKey, license.ComputerID,
                                                license.ComputerKey, license.LastAccessedDate))
                    reclaimed++;
                else
                    failed++;
            }
            catch (Exception ex)
            {
                failed++;
                IsApp.m_evtLog.WriteException(ex, $"Error processing license info entry for reclaim: {ex.Message}",
                    5711, ClassName);
            }
        }

        return new ReclaimResult(reclaimed, failed);
    }

    /// <summary>
    /// Queries the activation log for cloud floating licenses that have been inactive
    /// for the configured threshold, then releases them.
    /// </summary>
    private ReclaimResult ReclaimFromActivationLog(QlmLicense qlm, string cutoffStr, string nowStr)
    {
        // Unlike the license info filter, this one does not leave out evaluation, rental or
        // revoked entries; it checks only model, floating flag, inactivity and expiry.
        var sqlStmt = $"{FloatingCloudModelFilter} AND IsFloating = true AND LastAccessedDate < {_sqlDateQuote}{cutoffStr}{_sqlDateQuote} " +
                      $"AND ExpirationDate > {_sqlDateQuote}{nowStr}{_sqlDateQuote} ";

        IsApp.m_evtLog.WriteInformation("No inactive cloud floating licenses in activation log", 5715, ClassName);

        var xmlResults = string.Empty;
        var reason = string.Empty;
        if (!qlm.GetDataSetBatched(_qlmWebServiceUrl, ActivationLogTableName, IdColumn, BatchSize,
                                   sqlStmt, out xmlResults, out reason))
        {
            IsApp.m_evtLog.WriteError("Error reading activation log dataset: " + reason, 5716, ClassName);
            return default;
        }

        var activationDataSet = qlm.ReadDataSet(xmlResults);

        if (activationDataSet == null || activationDataSet.Count == 0)
        {
            IsApp.m_evtLog.WriteInformation("No inactive cloud floating licenses found in activation log", 5717, ClassName);
            return default;
        }

        IsApp.m_evtLog.WriteInformation($"Found {activationDataSet.Count} candidate cloud floating license(s) in activation log",
            5718, ClassName);

        var reclaimed = 0;
        var failed = 0;

        foreach (DataRow dataRow in activationDataSet)
        {
            try
            {
                var activationLog = new ActivationLog(dataRow);

                // Rows without an activation key are skipped and counted as neither reclaimed nor
                // failed, so Total can be smaller than the number of rows.
                if (string.IsNullOrEmpty(activationLog.ActivationKey))
                    continue;

                if (ReleaseCloudFloatingLicense(qlm, activationLog.ActivationKey, activationLog.ComputerID,
                                                activationLog.ComputerKey, activationLog.LastAccessedDate))
                    reclaimed++;
                else
                    failed++;
            }
            catch (Exception ex)
            {
                failed++;
                IsApp.m_evtLog.WriteException(ex, $"Error processing activation log entry for reclaim: {ex.Message}",
                    5719, ClassName);
            }
        }

        return new ReclaimResult(reclaimed, failed);
    }

    /// <summary>
    /// Releases a cloud floating license on the license server.
    /// </summary>
    private bool ReleaseCloudFloatingLicense(QlmLicense qlm, string activationKey, string? computerID,
                                             string? computerKey, DateTime lastAccessedDate)
    {
        // A release needs at least one of the computer ID or computer key; with both missing
        // nothing is sent and the caller counts a failure.
        if (string.IsNullOrEmpty(computerID) && string.IsNullOrEmpty(computerKey))
        {
            IsApp.m_evtLog.WriteWarning("Skipping reclaim for activation key " + activationKey +
                " - no computer information available", 5730, ClassName);
            return false;
        }

        IsApp.m_evtLog.WriteInformation($"Reclaiming inactive cloud floating license: " +
            $"ActivationKey={activationKey}, ComputerID={computerID}, LastAccessed={lastAccessedDate:yyyy-MM-dd HH:mm:ss}",
            5731, ClassName);

        try
        {
            // Success is judged by parsing the XML reply in the next step.
            qlm.ReleaseLicense(_qlmWebServiceUrl, activationKey, computerID, computerKey,
                false, false, out var xmlResults);

            ILicenseInfo licenseInfo = new LicenseInfo();
            var actionReason = string.Empty;
            // ParseResults fills licenseInfo and actionReason; when it returns false, the server's
            // reason is logged and the release is reported as failed.
            if (!qlm.ParseResults(xmlResults, ref licenseInfo, ref actionReason))
            {
                IsApp.m_evtLog.WriteError($"Failed to reclaim license for activation key {activationKey}" +
                    $", ComputerID={computerID}: {actionReason}", 5732, ClassName);
                return false;
            }

            IsApp.m_evtLog.WriteInformation($"Successfully reclaimed cloud floating license: " +
                $"ActivationKey={activationKey}, ComputerID={computerID}", 5733, ClassName);
            return true;
        }
        catch (Exception ex)
        {
            // Exceptions from the release or the parsing are logged and turned into false, so the
            // caller counts a failure without reaching its own catch.
            IsApp.m_evtLog.WriteException(ex, $"Exception reclaiming license for activation key " + activationKey +
                ", ComputerID=" + computerID, 5734, ClassName);
            return false;
        }
    }
}
