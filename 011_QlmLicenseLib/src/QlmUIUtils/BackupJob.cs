using System;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using IsUtils;
using QlmLicenseLib;
using QlmServerUtils;

namespace QlmUIUtils
{
    /**
     *      Defines a backup job. A backup job is responsible for backing up all the 
     *      tables in the data source published by a web service and
     *      optionally, restoring the last backup set to the disaster 
     *      recovery (DR) site.
     * **/
    public class BackupJob
    {
        #region DECLARATIONS
        //
        // Used to format a log file string.
        private const string c_sTHIS = "BackupJob";
        //
        // Record backup performance events.
        private BackupLogger m_blBackupLogger = null;
        //
        // The name of this job instance.
        private string m_sName;
        //
        // Evaluates true to execute the job, or false to bypass the job.
        private bool m_bEnabled;
        //
        // The root folder that holds the backup sets of all jobs.
        private string m_sBackupFolder;
        //
        /// <summary>
        /// Gets or sets the backup logger instance.
        /// </summary>
        public BackupLogger BackupLogger
        {
            get { return m_blBackupLogger; }
            set { m_blBackupLogger = value; }
        }
        //
        // This list defines all tables included in the backup job. Each entry 
        // contains the table name and the version information that determines 
        // how the table is backed up.
        //
        private List<BackupTable> m_lstBackupTables = new List<BackupTable>();
        //
        /// <summary>
        /// Gets or sets the list of backup tables. By default, all tables.
        /// </summary>
        public List<BackupTable> BackupTables
        {
            get { return m_lstBackupTables; }
            set { m_lstBackupTables = value; }
        }
        //
        // Holds the dashboard information of the primary site.
        //
        private IDashboardInfo m_PrimarySiteInfo = new DashboardInfo();
        //
        /// <summary>
        /// Gets or sets the dashboard information of the primary site.
        /// </summary>
        public IDashboardInfo PrimarySiteInfo
        {
            get { return m_PrimarySiteInfo; }
            set { m_PrimarySiteInfo = value; }
        }
        //
        // Holds the dashboard information of the disaster recovery site.
        //
        private IDashboardInfo m_DRSiteInfo = new DashboardInfo();
        //
        /// <summary>
        /// Gets or sets the dashboard information of the disaster recovery site.
        /// </summary>
        public IDashboardInfo DRSiteInfo
        {
            get { return m_DRSiteInfo; }
            set { m_DRSiteInfo = value; }
        }
        //
        // Determines whether a disaster recovery restore should be 
        // performed when a backup job completes for a recovery site.
        //
        private bool m_bAutoRestoreToDR = false;
        //
        // Determines whether the backup should always be taken from the primary site.
        //
        private bool m_bAlwaysBackupPrimary = true;
        //
        // Determines whether data backup will be saved in a compressed file.
        //
        private bool m_bSaveCompressed = true;
        //
        // Determines whether the data backup will be saved in batches.
        private bool m_bEnableBatchBackup = true;
        //
        // Maximum allowable difference in record counts between the primary 
        // site and the DR site. The default is 50.
        //
        private int m_iSyncErrorThreshold = 50;
        //
        /// <summary>
        /// Gets or sets the maximum allowable difference in record counts between
        /// the primary site and the DR site before the difference is an error.
        /// </summary>
        public int SyncErrorThreshold
        {
            get { return m_iSyncErrorThreshold; }
            set { m_iSyncErrorThreshold = value; }
        }
        public enum ESyncStatus
        {
            None = 0,
            InSync,
            PrimaryExceedsDR_Warning,
            PrimaryExceedsDR_Error,
            DRExceedsPrimary_Warning,
            DRExceedsPrimary_Error
        }
        //
        // Holds the backup/DR site sync status.
        //
        private ESyncStatus m_eSyncStatus = ESyncStatus.None;
        //
        /// <summary>
        /// Gets or sets the backup/DR site sync status.
        /// </summary>
        public ESyncStatus SyncStatus
        {
            get { return m_eSyncStatus; }
            set { m_eSyncStatus = value; }
        }
        //
        // The maximum time in minutes that each table is allowed to backup 
        // without a timeout. The default is 60 minutes.
        //
        private int m_iBackupTimeout = 60;
        //
        /// <summary>
        /// Gets or sets the maximum allowed backup time (in minutes) for a table.
        /// </summary>
        public int BackupTimeout
        {
            get { return m_iBackupTimeout; }
            set { m_iBackupTimeout = value; }
        }
        //
        // The address that should receive backup error messages. 
        // It may be multiple semicolon-delimited
        // email addresses.
        //
        private string m_sAdminEmails;
        //
        /// <summary>
        /// Gets or sets the email address of the person who should receive
        /// backup journal emails.
        /// </summary>
        public string AdminEmails
        {
            get { return m_sAdminEmails; }
            set { m_sAdminEmails = value; }
        }
        //
        // Holds the web service settings for the designated job.
        private WebServiceProfile m_WebServiceProfile = null;
        //
        /// <summary>
        /// Gets or sets the settings for the web service interface for
        /// which this job will backup data.
        /// </summary>
        public WebServiceProfile WebSvcProfile
        {
            get { return m_WebServiceProfile; }
            set { m_WebServiceProfile = value; }
        }
        //
        // Contains the list of backup sets for this backup task.
        //
        private List<BackupSet> m_cltBackupSets = new List<BackupSet>();
        /// <summary>
        /// Queries the backup folder of this job and returns the collection of 
        /// backups available for restore.
        /// </summary>
        public List<BackupSet> BackupSets
        {
            // This reads through the cached list. Callers needing fresh data should call
            // GetBackupSets(true).
            get { return this.GetBackupSets(false); }
        }
        /// <summary>
        /// Gets the last date and time that this job ran.
        /// </summary>
        public DateTime LastRun
        {
            // These properties read through the logger, which both constructors create, so they
            // are not null after construction.
            get { return m_blBackupLogger.LastRun; }
        }
        /// <summary>
        /// Gets the last status of the task.
        /// </summary>
        public BackupLogger.BackupStatus LastRunStatus
        {
            get { return m_blBackupLogger.LastRunStatus; }
        }
        /// <summary>
        /// Gets the message returned from the last backup task.
        /// </summary>
        public string LastRunMessage
        {
            get { return m_blBackupLogger.LastRunMessage; }
        }
        /// <summary>
        /// Determines whether a disaster recovery restore should be 
        /// performed when a backup job completes for a recovery site.
        /// </summary>
        public bool AutoRestoreToDR
        {
            get { return m_bAutoRestoreToDR; }
            set { m_bAutoRestoreToDR = value; }
        }
        /// <summary>
        /// Determines whether the backup should always be taken from the primary
        /// data source.
        /// </summary>
        public bool AlwaysBackupPrimary
        {
            get { return m_bAlwaysBackupPrimary; }
            set { m_bAlwaysBackupPrimary = value; }
        }
        /// <summary>
        /// Determines whether a backup should be saved in a compressed file.
        /// </summary>
        public bool SaveCompressed
        {
            get { return m_bSaveCompressed; }
            set { m_bSaveCompressed = value; }
        }
        /// <summary>
        /// Determines whether backups should be performed in batches.
        /// </summary>
        public bool EnableBatchBackup
        {
            get { return m_bEnableBatchBackup; }
            set { m_bEnableBatchBackup = value; }
        }
        //
        // Holds the proxy server settings that are required when communicating 
        // to QLM servers.
        private QlmProxyData m_qProxyServerData = new QlmProxyData();
        //
        /// <summary>
        /// The proxy server connectivity settings.
        /// </summary>
        public QlmProxyData ProxyServerData
        {
            set { m_qProxyServerData = value; }
        }
        #endregion DECLARATIONS

        #region INITIALIZATION
        //
        /// <summary>
        /// Initializes a new default instance of this class with the specified name.
        /// </summary>
        /// <param name="name">The name of the backup job instance.</param>
        /// <param name="backupFolder">The root backup folder.</param>
        public BackupJob(string name, string backupFolder)
        {
            // Configure the name of this instance.
            m_sName = name;
            m_bEnabled = true;
            m_bAutoRestoreToDR = false;
            m_bAlwaysBackupPrimary = true;
            m_sBackupFolder = backupFolder;
            // Define a new backup error logger.
            m_blBackupLogger = new BackupLogger(this);
            // Load the default list of backup tables.
            Load_Alwyz();
        }
        //
        /// <summary>
        /// Initializes a new instance with the specified parameters.
        /// </summary>
        /// <param name="name">The name of the job object.</param>
        /// <param name="enabled">Determines whether the job is enabled for execution.</param>
        /// <param name="runEvery">The time, in the specified units, between consecutive runs.</param>
        /// <param name="runTimeUnit">The time units: days, hours, or minutes.</param>
        /// <param name="webServiceProfile">The web service connectivity profile.</param>
        /// <param name="autoRestoreToDR">Determines whether the job should automatically restore
        /// the last backup set to the disaster recovery data source.</param>
        /// <param name="alwaysBackupPrimary">Determines whether the backup is always taken
        /// from the primary site.</param>
        /// <param name="backupFolder"></param>
        /// <param name="saveCompressed"></param>
        /// <param name="enableBatchBackup"></param>
        /// <param name="runBetweenStart"></param>
        /// <param name="runBetweenEnd"></param>
        public BackupJob
            (string name, 
            bool enabled, 
            int runEvery, 
            RunUnits runTimeUnit, 
            WebServiceProfile webServiceProfile, 
            bool autoRestoreToDR, 
            bool alwaysBackupPrimary,
            string backupFolder,
            bool saveCompressed,
            bool enableBatchBackup,
            string runBetweenStart,
            string runBetweenEnd
            )
        {
            // Configure the name of this instance.
            m_sName = name;
            // 
            m_bEnabled = enabled;
            m_iRunEvery = runEvery;
            m_eRunTimeUnit = runTimeUnit;
            m_WebServiceProfile = webServiceProfile;
            m_bAutoRestoreToDR = autoRestoreToDR;
            m_bAlwaysBackupPrimary = alwaysBackupPrimary;
            // Empty schedule bounds are replaced with default times, so neither property ever
            // starts out empty here.
            if (QlmString.NullOrEmptyString(runBetweenStart))
                runBetweenStart = StringTable.Lookup(32597);
            m_sRunBetweenStart = runBetweenStart;
            if (QlmString.NullOrEmptyString(runBetweenEnd))
                runBetweenEnd = StringTable.Lookup(32528);
            m_sRunBetweenEnd = runBetweenEnd;
            // Set the backup folder.
            this.Initialize(backupFolder, saveCompressed, enableBatchBackup);
            // Define a new backup error logger.
            m_blBackupLogger = new BackupLogger(this);
            // Load the default list of backup tables.
            Load_Alwyz();
        }
        //
        /// <summary>
        /// Initializes this object.
        /// </summary>
        /// <param name="_backupFolder"></param>
        /// <param name="_saveCompressed"></param>
        /// <param name="_enableBatchBackup"></param>
        public void Initialize(string _backupFolder, bool _saveCompressed, bool _enableBatchBackup)
        {
            // Set the backup folder.
            m_sBackupFolder = _backupFolder;
            m_bSaveCompressed = _saveCompressed;
            m_bEnableBatchBackup = _enableBatchBackup;
        }

        #endregion INITIALIZATION

        #region BACKUP_METHODS
        /// <summary>
        /// Get a list of available backup sets in the backup folder of this job.
        /// </summary>
        /// <param name="reload">Determines whether the list is read again from disk.</param>
        /// <returns></returns>
        public List<BackupSet> GetBackupSets(bool reload)
        {
            string[] arrBackups;
            try
            {
                // The list is cached. It is read from disk only while it is empty, so new backup
                // sets appear only after a reload, or while no sets were found before.
                if (reload)
                {
                    m_cltBackupSets.Clear();
                }
                if (m_cltBackupSets.Count > 0)
                {
                    return m_cltBackupSets;
                }
                string sFolder = QlmString.PathCombine(m_sBackupFolder, this.Name);
                // A missing job folder yields an empty list, not an error.
                if (!QlmUtils.FolderExists(sFolder))
                {
                    return m_cltBackupSets;
                }
                arrBackups = Directory.GetDirectories(sFolder);
                for (int i = 0; i < arrBackups.Length; i++)
                {
                    string sBackupFolder = arrBackups[i];
                    try
                    {
                        BackupSet thisBup = new BackupSet();
                        thisBup.Id = sBackupFolder;
                        thisBup.FileName = QlmString.PathFilename(sBackupFolder);
                        thisBup.Job = this;
                        // A folder whose name does not match the timestamp format throws here. The
                        // inner catch logs it and skips that folder only.
                        thisBup.BackupDate = DateTime.ParseExact(thisBup.FileName, StringTable.Lookup(32337), CultureInfo.InvariantCulture);
                        BackupFile backupFile = new BackupFile();
                        backupFile.BackName = StringTable.Lookup(32332);
                        thisBup.BackupFiles.Add(backupFile);
                        // Keep track of the most recent backup.
                        if (this.LastRun < thisBup.BackupDate)
                        {
                            m_blBackupLogger.LastRun = thisBup.BackupDate;
                        }
                        m_cltBackupSets.Add(thisBup);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger3.LogError(IsApp.m_evtLog, ex, StringTable.Lookup(32301), 5730, StringTable.Lookup(32505));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, StringTable.Lookup(29095), 5705, StringTable.Lookup(32505));
            }
            return m_cltBackupSets;
        }
        //
        private bool VersionIsOK(Version currentVersion)
        {
            //  This function determines whether a given data source version supports
            //  batched backups. It returns true if the version
            //  is compatible and false otherwise.
            try
            {
                Version verMinimumRequired = new Version(11, 1, 19032, 2);
                // Version comparison goes component by component, not by string.
                return (currentVersion >= verMinimumRequired);
            }
            catch (Exception ex)
            {
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, string.Format(StringTable.Lookup(28801), currentVersion), 5800, StringTable.Lookup(27553));
            }
            return false;
        }
        //
        /// <summary>
        /// Performs the backup specified in the job object in all tables in the
        /// data source represented by the selected web service, to the specified target location.
        /// </summary>
        /// <param name="wsp"></param>
        /// <param name="tgtBackupFolder"></param>
        /// <param name="tableBackupTimeout"></param>
        /// <param name="batchSize"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        public bool PerformBackup(WebServiceProfile wsp, ref string tgtBackupFolder, int tableBackupTimeout, int batchSize, List<BackupResult> results)
        {
            bool backupSucceeded = false;
            bool overallResult = true;
            bool anyTableSucceeded = false;
            bool enableBatchedBackup;
            string sErrorMessage;
            string message = string.Empty;
            try
            {
                // First, perform a quick check on the version of the data source.
                Version verService;
                Version verBackup;
                // If the versions cannot be read, no table is attempted and the job records a
                // single job-level Error with an empty table name.
                if (!GetDataServiceVersions(wsp, out verService, out verBackup, out sErrorMessage))
                {
                    EventLogWriter2.LogError(IsApp.m_evtLog, string.Format(StringTable.Lookup(27536), sErrorMessage), 5790, StringTable.Lookup(27179));
                    results.Add(BackupResult.GetNewInstance(
                        m_sName,
                        string.Empty, 
                        sErrorMessage,
                        BackupResult.BackupResultType.Error));
                    return false;
                }
                InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(27185), verBackup), 5795, StringTable.Lookup(27179));
                // Timestamp the backup folder.
                tgtBackupFolder = QlmString.PathCombine(m_sBackupFolder, this.Name);
                DateTime dtmBackupStart = DateTime.Now;
                string tsBackup = dtmBackupStart.ToString(StringTable.Lookup(23420));
                // Colons from the time-of-day part of the timestamp are not allowed in Windows
                // folder names, so they are replaced with dashes.
                tsBackup = tsBackup.Replace(':', '-');
                tgtBackupFolder = QlmString.PathCombine(tgtBackupFolder, tsBackup);
                // Enable batched backup if the data source says it's OK to do so.
                enableBatchedBackup = VersionIsOK(verBackup);
                InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(23463), enableBatchedBackup), 5810, StringTable.Lookup(27179));
                foreach (BackupTable backupTable in m_lstBackupTables)
                {
                    try
                    {
                        if (!backupTable.IsIncluded)
                            continue;
                        if (!backupTable.IsVersionSupported(verService))
                            continue;
                        backupSucceeded = PerformTableBackupBatched(wsp, backupTable, tgtBackupFolder,
                            tableBackupTimeout, batchSize, enableBatchedBackup, verService,
                            out message);
                        if (backupSucceeded)
                        {
                            string sSucceeded = string.Format(StringTable.Lookup(23425), wsp.Name, backupTable.TableName, DateTime.Now);
                            results.Add(BackupResult.GetNewInstance(
                                m_sName,
                                backupTable.TableName,
                                sSucceeded,
                                BackupResult.BackupResultType.Information));
                            // anyTableSucceeded is set only on a real success, never on a
                            // tolerated failure. A run where every table failed under
                            // ContinueOnError still counts as Succeeded overall, because
                            // overallResult was never cleared.
                            anyTableSucceeded = true;
                        }
                        else if (backupTable.ContinueOnError)
                        {
                            backupSucceeded = true;
                            string sWarning = string.Format(StringTable.Lookup(23114), wsp.Name, backupTable.TableName, DateTime.Now);
                            results.Add(BackupResult.GetNewInstance(
                                m_sName,
                                backupTable.TableName,
                                sWarning + message,
                                BackupResult.BackupResultType.Warning));
                        }
                        else
                        {
                            string sFailed = string.Format(StringTable.Lookup(23114), wsp.Name, backupTable.TableName, DateTime.Now);
                            results.Add(BackupResult.GetNewInstance(
                                m_sName,
                                backupTable.TableName,
                                sFailed + message,
                                BackupResult.BackupResultType.Error));
                        }
                        // A table that failed with ContinueOnError set has had backupSucceeded
                        // forced to true above, so only failures without that flag clear
                        // overallResult. If every table is skipped, overallResult stays true.
                        overallResult &= backupSucceeded;
                    }
                    catch (Exception ex)
                    {
                        // An exception from one table is recorded as an Error for that table and
                        // the loop moves on to the next table. PerformTableBackupBatched rethrows
                        // with a descriptive message so the text lands here.
                        overallResult = false;
                        results.Add(BackupResult.GetNewInstance(
                            m_sName,
                            backupTable.TableName,
                            ExceptionMessageBuilder.Build(ex),
                            BackupResult.BackupResultType.Error));
                    }
                }
                string strBackupResult = BackupResult.ResultSummary(results);
                // Set the log result.
                if (overallResult)
                {
                    m_blBackupLogger.LastRun = dtmBackupStart;
                    m_blBackupLogger.LastRunStatus = BackupLogger.BackupStatus.Succeeded;
                    m_blBackupLogger.LastRunMessage = StringTable.Lookup(23044);
                }
                else if (anyTableSucceeded)
                {
                    m_blBackupLogger.LastRunMessage = strBackupResult;
                    m_blBackupLogger.LastRun = dtmBackupStart;
                    m_blBackupLogger.LastRunStatus = BackupLogger.BackupStatus.PartiallySucceeded;
                }
                else
                {
                    m_blBackupLogger.LastRunMessage = strBackupResult;
                    m_blBackupLogger.LastRunStatus = BackupLogger.BackupStatus.Failed;
                    EventLogWriter2.LogError(IsApp.m_evtLog, strBackupResult, 5730, StringTable.Lookup(27179));
                }
            }
            catch (Exception ex)
            {
                ErrorLogWriter.LogError(IsApp.m_evtLog, ex, 5731, StringTable.Lookup(27179));
            }
            return overallResult;
        }
        //
        /// <summary>
        /// Removes all backups of this job.
        /// </summary>
        /// <returns></returns>
        public bool RemoveBackup()
        {
            bool bSuccess = false;
            try
            {
                string backupJobFolder = QlmString.PathCombine(m_sBackupFolder, this.Name);
                if (QlmUtils.FolderExists(backupJobFolder))
                {
                    // This removes every backup set of this job, and only this job's folder under
                    // the root.
                    QlmUtils.DeleteFolder(backupJobFolder, true);
                }
                bSuccess = true;
            }
            catch (Exception ex)
            {
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, StringTable.Lookup(23706), 5715, StringTable.Lookup(24546));
            }
            return bSuccess;
        }
        /// <summary>
        /// Remove the specified backup set.
        /// </summary>
        /// <param name="backupSet"></param>
        /// <returns></returns>
        public bool RemoveBackupSet(string backupSet)
        {
            bool bSuccess = false;
            try
            {
                // The path given is deleted recursively as it stands. It is not checked against
                // this job's folder.
                QlmUtils.DeleteFolder(backupSet, true);
                bSuccess = true;
            }
            catch(Exception ex)
            {
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, StringTable.Lookup(24517), 5720, StringTable.Lookup(24503));
            }
            return bSuccess;
        }

        //
        /// <summary>
        /// Restores the specified backup.
        /// </summary>
        /// <param name="wsp"></param>
        /// <param name="restoreToDRSite"></param>
        /// <param name="backupSet"></param>
        /// <param name="tableBackupTimeout"></param>
        /// <param name="batchSize"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        public bool RestoreBackup(WebServiceProfile wsp, bool restoreToDRSite, BackupSet backupSet, 
            int tableBackupTimeout, int batchSize, List<BackupResult> results)
        {
            bool overallResult = true;
            string sErrorMessage;
            BackupResult.BackupResultType resultType;
            try
            {
                foreach (BackupFile backupFile in backupSet.BackupFiles)
                {
                    if (!backupFile.IncludeInRestore)
                        continue;
                    string sDataSetFile = backupFile.FilePath;
                    resultType = RestoreBackup(wsp, restoreToDRSite, backupFile.BackName, sDataSetFile, 
                        tableBackupTimeout, batchSize, out sErrorMessage);
                    results.Add(BackupResult.GetNewInstance(
                        wsp.Name,
                        backupFile.BackName,
                        sErrorMessage,
                        resultType));
                    // Only an Information result keeps the overall result true. A table restored
                    // with a remote warning still makes the whole restore report false.
                    overallResult &= resultType == BackupResult.BackupResultType.Information;
                }
            }
            catch (Exception ex)
            {
                ErrorLogWriter.LogError(IsApp.m_evtLog, ex, 5721, StringTable.Lookup(24509));
            }
            return overallResult;
        }

        /// <summary>
        /// Restores the indicated table.
        /// </summary>
        /// <param name="wsp"></param>
        /// <param name="restoreToDRSite"></param>
        /// <param name="table"></param>
        /// <param name="dataSetFile"></param>
        /// <param name="tableBackupTimeout"></param>
        /// <param name="batchSize"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool RestoreBackup_New(WebServiceProfile wsp, bool restoreToDRSite, string table, 
            string dataSetFile, int tableBackupTimeout, int batchSize, out string result)
        {
            bool restoreSucceeded = true;
            result = string.Empty;
            try
            {
                // Unlike RestoreBackup, this overload logs a missing file as an error yet still
                // returns true.
                if (!QlmFile.FileExists(dataSetFile))
                {
                    EventLogWriter2.LogError(IsApp.m_evtLog, string.Format(StringTable.Lookup(22500), dataSetFile), 5760, StringTable.Lookup(22117));
                    // Nothing to restore.
                    return true;
                }
                // Create a new QlmLicense engine for this thread.
                QlmLicense qlmLicenseEng = QlmUtils.CreateLicenseObject(false, m_qProxyServerData.ProxyServer,
                    m_qProxyServerData.ProxyUser, m_qProxyServerData.ProxyPassword, false);
                qlmLicenseEng.UserName = wsp.UserName;
                qlmLicenseEng.Password = wsp.Password;
                // Adjust the timeout for the operation.
                qlmLicenseEng.TimeOut = tableBackupTimeout * 60 * 1000;
                if (restoreToDRSite)
                    qlmLicenseEng.URLBase = wsp.DRUrl;
                else
                    qlmLicenseEng.URLBase = wsp.Url;
                //
                // Restore the specified table to the indicated web service.
                string sRemoteException = string.Empty;
                if (!qlmLicenseEng.BackupDatasetTable(string.Empty, dataSetFile, table, batchSize, ref sRemoteException))
                {
                    result = string.Format(StringTable.Lookup(22045), QlmString.PathFilename(dataSetFile), wsp.Name, sRemoteException);
                    restoreSucceeded = false;
                }
            }
            catch (Exception ex)
            {
                result = string.Format(StringTable.Lookup(18770), wsp.Name, table, ExceptionMessageBuilder.Build(ex));
                EventLogWriter2.LogError(IsApp.m_evtLog, result, 5754, StringTable.Lookup(22117));
                restoreSucceeded = false;
            }
            return restoreSucceeded;
        }

        //
        /// <summary>
        /// Restores the specified table.
        /// </summary>
        /// <param name="wsp"></param>
        /// <param name="restoreToDRSite"></param>
        /// <param name="table"></param>
        /// <param name="dataSetFile"></param>
        /// <param name="tableBackupTimeout"></param>
        /// <param name="batchSize"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public BackupResult.BackupResultType RestoreBackup(WebServiceProfile wsp, 
            bool restoreToDRSite, string table, string dataSetFile, int tableBackupTimeout, 
            int batchSize, out string result)
        {
            BackupResult.BackupResultType resultType = BackupResult.BackupResultType.Error;
            result = string.Empty;
            try
            {
                if (!QlmFile.FileExists(dataSetFile))
                {
                    // A missing file is treated as nothing to restore and counts as success, as
                    // does an empty file below, so the set's overall result is unaffected.
                    return BackupResult.BackupResultType.Information;
                }
                // Check the size of this file. If it is zero, skip it.
                FileInfo fiRestoreFile = new FileInfo(dataSetFile);
                if (fiRestoreFile.Length == 0)
                {
                    return BackupResult.BackupResultType.Information;
                }
                QlmLicense qlmLicense = QlmUtils.CreateLicenseObject(false, m_qProxyServerData.ProxyServer,
                    m_qProxyServerData.ProxyUser, m_qProxyServerData.ProxyPassword, false);
                // Adjust the timeout for the operation.
                qlmLicense.TimeOut = tableBackupTimeout * 60 * 1000;
                // Restores target the DR URL or wsp.Url, never PrimaryUrl, whatever
                // AlwaysBackupPrimary is set to.
                qlmLicense.URLBase = restoreToDRSite ? wsp.DRUrl : wsp.Url;
                qlmLicense.Password = wsp.Password;
                //
                // Start the timed restore.
                DateTime dtStart = DateTime.Now;
                string sFileSize = QlmUtils.FormatFileSize(fiRestoreFile.Length);
                InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(18929),
                    wsp.Name, table, dtStart.ToString(), qlmLicense.TimeOut, sFileSize, dataSetFile), 5751, StringTable.Lookup(18531));
                Application.UseWaitCursor = false;
                // Restore the specified table using the indicated web service.
                string sRemoteError = string.Empty;
                bool bRestored = qlmLicense.BackupDatasetTable(string.Empty, dataSetFile, table, batchSize, ref sRemoteError);
                DateTime dtEnd = DateTime.Now;
                TimeSpan tsDiff = dtEnd.Subtract(dtStart);
                if (bRestored)
                {
                    result = string.Format(StringTable.Lookup(14404), table, QlmString.PathFilename(dataSetFile), wsp.Name);
                    // The remote side can report text even when the restore succeeds. That
                    // downgrades the result to a Warning instead of failing it.
                    if (!string.IsNullOrEmpty(sRemoteError))
                    {
                        result = result + string.Format(StringTable.Lookup(14588), Environment.NewLine, sRemoteError);
                        resultType = BackupResult.BackupResultType.Warning;
                    }
                    else
                    {
                        resultType = BackupResult.BackupResultType.Information;
                    }
                    InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(14540),
                        wsp.Name, table, dtEnd.ToString(), bRestored, tsDiff.TotalSeconds), 5752, StringTable.Lookup(18531));
                }
                else
                {
                    result = string.Format(StringTable.Lookup(15147), QlmString.PathFilename(dataSetFile), wsp.Name, sRemoteError);
                    EventLogWriter2.LogError(IsApp.m_evtLog, string.Format(StringTable.Lookup(12416),
                        wsp.Name, table, dtEnd.ToString(), result, tsDiff.TotalSeconds), 5753, StringTable.Lookup(18531));
                    resultType = BackupResult.BackupResultType.Error;
                }
            }
            catch (Exception ex)
            {
                result = string.Format(StringTable.Lookup(10498), wsp.Name, table, ExceptionMessageBuilder.Build(ex));
                EventLogWriter2.LogError(IsApp.m_evtLog, result, 5754, StringTable.Lookup(18531));
                resultType = BackupResult.BackupResultType.Error;
            }
            return resultType;
        }
        //
        /// <summary>
        /// Returns the list of tables included in the specified
        /// backup set.
        /// </summary>
        /// <param name="backupSet"></param>
        public string[] GetBackupSetTables(string backupSet)
        {
            return QlmUtils.GetBackupSetTableList(backupSet);
        }
        #endregion BACKUP_METHODS

        #region SYNC_METHODS
        //
        /// <summary>
        /// Restores the specified backup set to the disaster recovery (DR) data source. 
        /// This method does not check whether the restore has previously occurred; 
        /// it will overwrite the DR data source as often as requested.
        /// </summary>
        /// <param name="wsp"></param>
        /// <param name="thisBackupFolder"></param>
        /// <param name="tableBackupTimeout"></param>
        /// <param name="batchSize"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        public bool RestoreToDRSite(WebServiceProfile wsp, string thisBackupFolder, 
            int tableBackupTimeout, int batchSize, List<BackupResult> results)
        {
            bool overallResult = true;
            // A disabled auto-restore or an empty DR URL is not an error and returns true.
            if (!AutoRestoreToDR)
                return overallResult;
            if (string.IsNullOrEmpty(wsp.DRUrl))
                return overallResult;
            // The URLs are compared case-insensitively. Restoring onto the very site that was just
            // backed up is refused, reported as a Warning, and the method returns false.
            if (string.Compare(wsp.Url, wsp.DRUrl, true) == 0)
            {
                // The DR site must not be the site that was backed up.
                results.Add(BackupResult.GetNewInstance(
                    wsp.Name, string.Empty,
                    string.Format(StringTable.Lookup(10383), this.Name),
                    BackupResult.BackupResultType.Warning));
                return false;
            }
            BackupSet latestBackup = new BackupSet();
            latestBackup.Id = thisBackupFolder;
            latestBackup.IsSelected = true;
            latestBackup.Job = this;
            // The set is built from the folder path alone. LoadBackupFiles fills BackupFiles from
            // that folder before the restore reads them.
            latestBackup.LoadBackupFiles();
            overallResult = RestoreBackup(wsp, true, latestBackup, tableBackupTimeout, batchSize, results);
            if (!overallResult)
            {
                EventLogWriter2.LogError(IsApp.m_evtLog, BackupResult.ResultSummary(results), 5735, StringTable.Lookup(12008));
            }
            return overallResult;
        }

        //
        /// <summary>
        /// Compares the record counts of the primary site and the DR site.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool CompareSites(ref string errorMessage)
        {
            bool result = false;
            try
            {
                if (!Enabled)
                {
                    // A disabled job reports success without contacting either site.
                    return true;
                }
                if (m_WebServiceProfile == null)
                {
                    return false;
                }
                QlmLicense qlmLicenseEng = QlmUtils.CreateLicenseObject(false, m_qProxyServerData.ProxyServer,
                    m_qProxyServerData.ProxyUser, m_qProxyServerData.ProxyPassword, false);
                qlmLicenseEng.UserName = m_WebServiceProfile.UserName;
                qlmLicenseEng.Password = m_WebServiceProfile.Password;
                try
                {
                    m_PrimarySiteInfo = qlmLicenseEng.GetDashboardInfo(m_WebServiceProfile.PrimaryUrl, 0, 0);
                    // The call counts as successful once the primary site answers. With no DR URL,
                    // SyncStatus keeps its previous value and no comparison is made.
                    result = true;
                    if (!string.IsNullOrEmpty(m_WebServiceProfile.DRUrl))
                    {
                        m_DRSiteInfo = qlmLicenseEng.GetDashboardInfo(m_WebServiceProfile.DRUrl, 0, 0);
                        // Positive means the primary has more records than the DR site. With the
                        // default threshold of 50: 1050 against 1000 gives 50, a warning, and 1051
                        // against 1000 gives 51, an error. DR at 1060 against 1000 gives -60,
                        // which is DRExceedsPrimary_Error.
                        int iCompare = m_PrimarySiteInfo.AllCounts() - m_DRSiteInfo.AllCounts();
                        // The comparison uses the single total from AllCounts, so differences
                        // between tables that cancel each other out still read as InSync.
                        if (iCompare == 0)
                        {
                            m_eSyncStatus = ESyncStatus.InSync;
                        }
                        else if (iCompare > 0)
                        {
                            if (iCompare <= SyncErrorThreshold)
                            {
                                m_eSyncStatus = ESyncStatus.PrimaryExceedsDR_Warning;
                            }
                            else
                            {
                                m_eSyncStatus = ESyncStatus.PrimaryExceedsDR_Error;
                            }
                        }
                        else if (-iCompare > SyncErrorThreshold)
                        {
                            m_eSyncStatus = ESyncStatus.DRExceedsPrimary_Error;
                        }
                        else
                        {
                            m_eSyncStatus = ESyncStatus.DRExceedsPrimary_Warning;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are appended to errorMessage rather than replacing it, so the caller
                    // can gather the text of several jobs in one string.
                    errorMessage = errorMessage + ExceptionMessageBuilder.Build(ex);
                }
            }
            catch (Exception ex)
            {
                errorMessage = errorMessage + ExceptionMessageBuilder.Build(ex);
            }
            return result;
        }
        //
        private void Load_Alwyz()
        {
            // Each table with a key field, such as ID, OrganizationID or TemplateID, has that
            // field set in its version entry.
            m_lstBackupTables.Add(BackupTable.GetNewInstance("ActivationAttempts", true, true, BackupTableVersionInformation.GetNewInstance("3.0.0.0", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("ActivationLog", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AffiliateKeys", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("Affiliates", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("CommerceProviders", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("Customers", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("DbInfo", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("EventLog", false, true, BackupTableVersionInformation.GetNewInstance("3.0.0.0", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("IllegalComputers", true, true, BackupTableVersionInformation.GetNewInstance("3.0.0.0", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("LicenseKeys", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("LicenseKeysHistory", true, true, BackupTableVersionInformation.GetNewInstance("3.0.0.0", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("Products", true, false, BackupTableVersionInformation.GetNewInstance("3.0.0.0", false, "", false)));
            // AnalyticsInstalls has two version entries. From 17.1.23279.1 it uses InstallID as
            // its key field and SelectVersion picks the entry that matches the service version.
            List<BackupTableVersionInformation> cltVersions = new List<BackupTableVersionInformation>();
            cltVersions.Add(BackupTableVersionInformation.GetNewInstance("7.0.13287.4", false, "", false));
            cltVersions.Add(BackupTableVersionInformation.GetNewInstance("17.1.23279.1", true, "InstallID", false));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AnalyticsInstalls", true, true, cltVersions));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("ServerProperties", true, true, BackupTableVersionInformation.GetNewInstance("7.1.14222.1", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("Queries", true, true, BackupTableVersionInformation.GetNewInstance("7.2.14306.1", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("EmailTemplates", true, true, BackupTableVersionInformation.GetNewInstance("8.0.15354.1", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AuditTrail", true, true, BackupTableVersionInformation.GetNewInstance("11.0.18100.3", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("WebHooksLog", true, true, BackupTableVersionInformation.GetNewInstance("11.0.18127.3", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("WebHooksQueue", true, true, BackupTableVersionInformation.GetNewInstance("11.0.18127.3", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("CustomerOrganizations", true, true, BackupTableVersionInformation.GetNewInstance("11.1.18279.1", true, "OrganizationID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("ComputerProperties", true, true, BackupTableVersionInformation.GetNewInstance("16.0.22205.1", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("News", true, true, BackupTableVersionInformation.GetNewInstance("16.0.22205.1", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AnalyticsInstallsHistory", true, true, BackupTableVersionInformation.GetNewInstance("17.1.23279.1", true, "ID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("LicenseSettingsTemplates", true, true, BackupTableVersionInformation.GetNewInstance("18.0.24026.1", true, "TemplateID", true)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNetRoleClaims", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNetRoles", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNetUserClaims", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNetUserLogins", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNetUserRoles", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNetUsers", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNetUserTokens", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("AspNet_QlmProfile", true, true, BackupTableVersionInformation.GetNewInstance("20.0.0.0", false, "", false)));
            string sV19 = "19.9.0.0";
            m_lstBackupTables.Add(BackupTable.GetNewInstance("aspnet_Applications", true, true, BackupTableVersionInformation.GetNewInstance("5.0.0.0", sV19, false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("aspnet_Membership", true, true, BackupTableVersionInformation.GetNewInstance("5.0.0.0", sV19, false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("aspnet_Profile", true, true, BackupTableVersionInformation.GetNewInstance("5.0.0.0", sV19, false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("aspnet_Roles", true, true, BackupTableVersionInformation.GetNewInstance("5.0.0.0", sV19, false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("aspnet_SchemaVersions", true, true, BackupTableVersionInformation.GetNewInstance("5.0.0.0", sV19, false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("aspnet_Users", true, true, BackupTableVersionInformation.GetNewInstance("5.0.0.0", sV19, false, "", false)));
            m_lstBackupTables.Add(BackupTable.GetNewInstance("aspnet_UsersInRoles", true, true, BackupTableVersionInformation.GetNewInstance("5.0.0.0", sV19, false, "", false)));
        }
        #endregion SYNC_METHODS

        #region TABLE_BACKUP
        //
        // Backs up a single table from the data source of the specified web service 
        // into the target backup folder, in batches when the table and the data 
        // source support it.
        private bool PerformTableBackupBatched(WebServiceProfile wsp, BackupTable backupTable, string tgtBackupFolder,
            int tableBackupTimeout, int batchSize, bool enableBatchedBackup, Version verService, out string message)
        {
            bool backupSucceeded = false;
            DateTime dtStart = DateTime.MinValue;
            DateTime dtEnd = DateTime.MaxValue;
            message = string.Empty;
            try
            {
                string sDataSetXml = string.Empty;
                string sResponse = string.Empty;
                QlmLicense qlmLicenseEng = QlmUtils.CreateLicenseObject(false, m_qProxyServerData.ProxyServer,
                    m_qProxyServerData.ProxyUser, m_qProxyServerData.ProxyPassword, false);
                qlmLicenseEng.UserName = wsp.UserName;
                qlmLicenseEng.Password = wsp.Password;
                qlmLicenseEng.TimeOut = tableBackupTimeout * 60 * 1000;
                dtStart = DateTime.Now;
                // This choice of URL must match the one in GetDataServiceVersions, so the tables
                // are read from the server whose version was checked.
                if (AlwaysBackupPrimary)
                    qlmLicenseEng.URLBase = wsp.PrimaryUrl;
                else
                    qlmLicenseEng.URLBase = wsp.Url;
                InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(8589),
                    wsp.Name, backupTable.TableName, dtStart.ToString(), enableBatchedBackup), 5741, StringTable.Lookup(8281));
                string sError = string.Empty;
                // This picks which of the table's version entries, such as key field and batching
                // flag, applies to this service version. It must run before VersionInformation is
                // read below.
                backupTable.SelectVersion(verService);
                if (backupTable.VersionInformation.EnableBatching && enableBatchedBackup && m_bEnableBatchBackup)
                {
                    DataSet dataSet = null;
                    if (!GetTableDataBatched(qlmLicenseEng, backupTable, batchSize, out dataSet, out sError))
                    {
                        backupSucceeded = false;
                        message = message + sError;
                        WarningEventWriter.LogWarning(IsApp.m_evtLog, sError, 5743, StringTable.Lookup(8281));
                    }
                    else
                    {
                        backupSucceeded = true;
                    }
                    dtEnd = DateTime.Now;
                    TimeSpan tsDiff = dtEnd - dtStart;
                    InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(6515),
                        wsp.Name, backupTable.TableName, dtEnd.ToString(), sDataSetXml.Length, tsDiff.TotalSeconds), 5742, StringTable.Lookup(8281));
                    // The file is written whenever some data came back, even after a failed pass.
                    // Its write result then replaces backupSucceeded.
                    if (dataSet != null)
                    {
                        if (m_bSaveCompressed)
                            backupSucceeded = WriteCompressedDataSetToFile(backupTable.TableName, dataSet, tgtBackupFolder);
                        else
                            backupSucceeded = WriteDataSetToFile(backupTable.TableName, dataSet, tgtBackupFolder);
                    }
                }
                else
                {
                    byte[] arrCompressed = null;
                    try
                    {
                        // -1 requests every record in one call. The data is decompressed only for
                        // an uncompressed backup, since a compressed one keeps the server's bytes
                        // as they are.
                        qlmLicenseEng.GetDataSetCompressed(string.Empty, backupTable.TableName, string.Empty, -1, ref arrCompressed, ref sResponse);
                        if (!SaveCompressed)
                        {
                            sDataSetXml = DecompressToString(arrCompressed);
                        }
                    }
                    catch (Exception)
                    {
                        // If the compressed call throws, the plain XML call is used instead, and
                        // that result is saved as uncompressed XML.
                        qlmLicenseEng.GetDataSet(string.Empty, backupTable.TableName, string.Empty, ref sDataSetXml, ref sResponse);
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    if (!qlmLicenseEng.ParseResults(sResponse, ref licenseInfo, ref sError))
                    {
                        backupSucceeded = false;
                        message = message + licenseInfo.ErrorMessage;
                        WarningEventWriter.LogWarning(IsApp.m_evtLog, licenseInfo.ErrorMessage, 5744, StringTable.Lookup(8281));
                    }
                    else
                    {
                        backupSucceeded = true;
                    }
                    dtEnd = DateTime.Now;
                    TimeSpan tsDiff = dtEnd - dtStart;
                    InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(6515),
                        wsp.Name, backupTable.TableName, dtEnd.ToString(), sDataSetXml.Length, tsDiff.TotalSeconds), 5746, StringTable.Lookup(8281));
                    // XML text takes precedence over compressed bytes, so a decompressed or
                    // fallback result is written as text.
                    if (!string.IsNullOrEmpty(sDataSetXml))
                    {
                        backupSucceeded = WriteDataSetXmlToFile(backupTable.TableName, sDataSetXml, tgtBackupFolder);
                    }
                    else if (arrCompressed != null)
                    {
                        backupSucceeded = WriteCompressedBytesToFile(backupTable.TableName, arrCompressed, tgtBackupFolder);
                    }
                }
            }
            catch (Exception ex)
            {
                dtEnd = DateTime.Now;
                TimeSpan tsElapsed = dtEnd - dtStart;
                string sFailure = string.Format(StringTable.Lookup(6401), backupTable, tsElapsed.TotalSeconds, ExceptionMessageBuilder.Build(ex));
                EventLogWriter2.LogError(IsApp.m_evtLog, sFailure, 5747, StringTable.Lookup(8281));
                // The exception is rethrown with context so PerformBackup records the failure
                // against this table.
                throw new Exception(sFailure);
            }
            return backupSucceeded;
        }
        //
        // Compresses the specified text with GZIP.
        private byte[] CompressString(string text)
        {
            using (MemoryStream msInput = new MemoryStream(Encoding.UTF8.GetBytes(text)))
            {
                using (MemoryStream msOutput = new MemoryStream())
                {
                    // The GZip stream must be disposed before ToArray so its final block and
                    // footer reach msOutput.
                    using (GZipStream gzStream = new GZipStream(msOutput, CompressionMode.Compress))
                    {
                        CopyStream(msInput, gzStream);
                    }
                    return msOutput.ToArray();
                }
            }
        }
        //
        // Decompresses the specified GZIP data into text.
        private string DecompressToString(byte[] data)
        {
            // The input must be GZip data encoded as UTF-8 text, as CompressString produces.
            using (MemoryStream msInput = new MemoryStream(data))
            {
                using (MemoryStream msOutput = new MemoryStream())
                {
                    using (GZipStream gzStream = new GZipStream(msInput, CompressionMode.Decompress))
                    {
                        CopyStream(gzStream, msOutput);
                    }
                    return Encoding.UTF8.GetString(msOutput.ToArray());
                }
            }
        }
        //
        // Copies the content of one stream into another.
        private void CopyStream(Stream source, Stream target)
        {
            byte[] buffer = new byte[4096];
            int bytesRead;
            // Read returns 0 only at the end of the stream. A short read of fewer than 4096 bytes
            // is normal and only that many bytes are written.
            while ((bytesRead = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                target.Write(buffer, 0, bytesRead);
            }
        }
        //
        // Compresses the source file into the target file with GZIP.
        private void CompressFile(string sourceFile, string targetFile)
        {
            using (FileStream fsSource = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
            {
                using (FileStream fsTarget = new FileStream(targetFile, FileMode.Create, FileAccess.Write))
                {
                    using (GZipStream gzStream = new GZipStream(fsTarget, CompressionMode.Compress))
                    {
                        CopyStream(fsSource, gzStream);
                    }
                }
            }
        }
        //
        // Retrieves the key value from which a batched backup of the table starts.
        private long GetStartKeyValue(QlmLicense qlmLicense, string tableName, string keyColumn)
        {
            // -1 is returned whenever the request fails, does not parse or returns no rows. The
            // same value is also put into the filter.
            long lKeyValue = -1L;
            string sFilter = string.Empty;
            try
            {
                sFilter = string.Format(StringTable.Lookup(4605), keyColumn, lKeyValue);
                string sDataSetXml = string.Empty;
                string sResponse = null;
                // Only one record is requested; its key column becomes the starting point for the
                // batches.
                qlmLicense.GetDataSet(string.Empty, tableName, sFilter, 1, ref sDataSetXml, ref sResponse);
                ILicenseInfo licenseInfo = new LicenseInfo();
                string sError = string.Empty;
                InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(4572), sResponse), 5765, StringTable.Lookup(4492));
                if (qlmLicense.ParseResults(sResponse, ref licenseInfo, ref sError))
                {
                    DataSet dataSet = QlmUtils.XmlToDataSet(sDataSetXml);
                    if (dataSet != null && dataSet.Tables.Count > 0)
                    {
                        DataTable dataTable = dataSet.Tables[0];
                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            // Convert.ToInt64 throws on a DBNull or non-numeric key. The catch
                            // below logs it and leaves -1.
                            lKeyValue = Convert.ToInt64(dataSet.Tables[0].Rows[0][keyColumn]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string sError = string.Format(StringTable.Lookup(4498), sFilter, ExceptionMessageBuilder.Build(ex));
                EventLogWriter2.LogError(IsApp.m_evtLog, sError, 5770, StringTable.Lookup(4492));
            }
            return lKeyValue;
        }
        //
        // Builds the filter that selects the next batch of records of the table.
        private string BuildBatchFilter(BackupTable backupTable, long startValue, int recordCount, ref long lastKeyValue)
        {
            string sFilter = string.Empty;
            if (backupTable.VersionInformation.KeyIsNumeric)
            {
                // lastKeyValue 0 means either the first pass or a restart, so the filter is built
                // from startValue alone. Otherwise both values go into the filter and lastKeyValue
                // is consumed.
                if (lastKeyValue == 0L)
                {
                    sFilter = string.Format(StringTable.Lookup(4327), backupTable.VersionInformation.KeyField, startValue);
                }
                else
                {
                    sFilter = string.Format(StringTable.Lookup(4347), backupTable.VersionInformation.KeyField, lastKeyValue, startValue);
                    lastKeyValue = 0L;
                }
            }
            else
            {
                // Positional batches are addressed by offset and count rather than by key value,
                // so this path works for tables whose key is not numeric.
                sFilter = string.Format(StringTable.Lookup(4705), backupTable.VersionInformation.KeyField, backupTable.RecordOffset, recordCount);
            }
            return sFilter;
        }
        //
        // Gets the key value of the last record of a batch. conversionFailed is set
        // when the key value cannot be read as a number.
        private long GetLastKeyValue(BackupTable backupTable, DataSet dataSet, int recordCount, out bool conversionFailed)
        {
            long lKeyValue = -1L;
            conversionFailed = false;
            if (dataSet.Tables.Count <= 0)
            {
                return lKeyValue;
            }
            DataTable dataTable = dataSet.Tables[0];
            // recordCount -1 marks a single full request, and the result -1 stops the batching
            // loop.
            if (dataTable != null && dataTable.Rows.Count > 0 && recordCount != -1)
            {
                int iLastRow = dataSet.Tables[0].Rows.Count - 1;
                object value = dataSet.Tables[0].Rows[iLastRow][backupTable.VersionInformation.KeyField];
                if (value != null)
                {
                    try
                    {
                        // A boxed value unboxes only to its exact type, so an Int32 key is cast
                        // through int and any other through long. A key of some other type throws
                        // InvalidCastException here, which sets conversionFailed.
                        if (string.Equals(value.GetType().Name, StringTable.Lookup(2519)))
                        {
                            lKeyValue = (int)value;
                        }
                        else
                        {
                            lKeyValue = (long)value;
                        }
                    }
                    catch
                    {
                        conversionFailed = true;
                    }
                }
            }
            return lKeyValue;
        }
        //
        // Retrieves all records of the table in batches and merges them into one data set.
        private bool GetTableDataBatched(QlmLicense qlmLicense, BackupTable backupTable, int batchSize, out DataSet dataSet, out string errorMessage)
        {
            bool bSuccess = false;
            errorMessage = string.Empty;
            dataSet = null;
            DataSet dsMerged = null;
            long lastKeyValue = 0L;
            long startValue = 0L;
            // A numeric key starts from a value the server returns, or -1 if none. A positional
            // key starts the table's RecordOffset again at the first row.
            if (backupTable.VersionInformation.KeyIsNumeric)
            {
                startValue = GetStartKeyValue(qlmLicense, backupTable.TableName, backupTable.VersionInformation.KeyField);
            }
            else
            {
                backupTable.RecordOffset = 0;
                startValue = backupTable.RecordOffset;
            }
            string sFilter = string.Empty;
            int recordCount = batchSize;
            bool bConversionFailed = false;
            string sResponse = null;
            try
            {
                // The loop ends when lastKeyValue is not positive after a pass. A numeric key ends
                // the loop when GetLastKeyValue returns -1, which happens on an empty set or after
                // a single full request. A positional key ends it through the break on an empty
                // batch.
                do
                {
                    // BuildBatchFilter resets lastKeyValue to 0 once it has used it, so a pass
                    // whose response does not parse ends the loop instead of repeating the same
                    // filter.
                    sFilter = BuildBatchFilter(backupTable, startValue, recordCount, ref lastKeyValue);
                    bConversionFailed = false;
                    string sDataSetXml = string.Empty;
                    byte[] arrCompressed = null;
                    qlmLicense.GetDataSetCompressed(string.Empty, backupTable.TableName, sFilter, recordCount, ref arrCompressed, ref sResponse);
                    if (arrCompressed != null)
                    {
                        sDataSetXml = DecompressToString(arrCompressed);
                    }
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(2457), backupTable.TableName, sResponse), 5775, StringTable.Lookup(2108));
                    // bSuccess turns true as soon as any single response parses. A later pass that
                    // fails to parse ends the loop and keeps the rows merged so far.
                    if (qlmLicense.ParseResults(sResponse, ref licenseInfo, ref errorMessage))
                    {
                        bSuccess = true;
                        if (sDataSetXml.Length > 0)
                        {
                            DataSet dsBatch = QlmUtils.XmlToDataSet(sDataSetXml);
                            if (dsBatch != null)
                            {
                                DataTable dtBatch = dsBatch.Tables[0];
                                // The first empty batch means every record has been read. For a
                                // positional key this break is the only way out of the loop.
                                if (dtBatch == null || dtBatch.Rows.Count <= 0)
                                {
                                    break;
                                }
                                if (backupTable.VersionInformation.KeyIsNumeric)
                                {
                                    lastKeyValue = GetLastKeyValue(backupTable, dsBatch, recordCount, out bConversionFailed);
                                    if (bConversionFailed)
                                    {
                                        // Start over and retrieve all records in a single request.
                                        recordCount = -1;
                                        dsMerged = null;
                                        startValue = 0L;
                                        lastKeyValue = 0L;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // RecordOffset lives on the BackupTable object, so the offset
                                    // carries across the passes of this call. For example, offset 0
                                    // with a batch of 500 rows gives 500, which the next filter reads
                                    // through BuildBatchFilter.
                                    backupTable.RecordOffset = backupTable.RecordOffset + dsBatch.Tables[0].Rows.Count;
                                    lastKeyValue = backupTable.RecordOffset;
                                }
                                if (dsMerged == null)
                                {
                                    dsMerged = dsBatch;
                                }
                                else
                                {
                                    // DataSet.Merge matches rows by primary key when the schema
                                    // defines one. Without a primary key it appends the batch
                                    // rows.
                                    dsMerged.Merge(dsBatch);
                                }
                            }
                        }
                        InfoLogger.LogInformation(IsApp.m_evtLog, string.Format(StringTable.Lookup(2274), backupTable.TableName, sDataSetXml.Length), 5780, StringTable.Lookup(2108));
                    }
                }
                while (lastKeyValue > 0L || bConversionFailed);
                if (dsMerged != null)
                {
                    dataSet = dsMerged;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, string.Format(StringTable.Lookup(2215), backupTable.TableName), 5785, StringTable.Lookup(2108));
            }
            return bSuccess;
        }
        #endregion TABLE_BACKUP

        #region FILE_METHODS
        //
        // Writes the data set as an XML file with its schema.
        private bool WriteDataSetToFile(string filename, DataSet dataSet, string backupFolder)
        {
            string sOutFile = QlmString.PathCombine(backupFolder, filename);
            sOutFile = sOutFile + ".xml";
            // When the folder is missing it is created, and no older file can exist in it yet.
            // Otherwise a file from the same set is removed before writing.
            if (!QlmUtils.FolderExists(backupFolder))
            {
                QlmFile.CreateDirectory(backupFolder);
            }
            else if (QlmFile.FileExists(sOutFile))
            {
                QlmFile.FileDelete(sOutFile);
            }
            try
            {
                // Characters that are not valid in XML are cleaned first, because WriteXml would
                // otherwise fail on them.
                SanitizeDataSet(dataSet, filename);
                dataSet.WriteXml(sOutFile, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                string sError = string.Format(
                    "Failed to write XML data file {0} from table {1}.", 
                    sOutFile, filename);
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, sError, 5805, StringTable.Lookup(3334));
                return false;
            }
            return true;
        }
        //
        // Writes the data set as a compressed file. Large tables are written to a 
        // temporary XML file first, which is then compressed.
        private bool WriteCompressedDataSetToFile(string filename, DataSet dataSet, string backupFolder)
        {
            string sOutFile = QlmString.PathCombine(backupFolder, filename);
            sOutFile = sOutFile + ".zip";
            if (!QlmUtils.FolderExists(backupFolder))
            {
                QlmFile.CreateDirectory(backupFolder);
            }
            else if (QlmFile.FileExists(sOutFile))
            {
                QlmFile.FileDelete(sOutFile);
            }
            try
            {
                // A data set with no tables produces no file at all.
                if (dataSet.Tables.Count > 0)
                {
                    // Tables above 100,000 rows are written to a temporary XML file and then
                    // compressed from disk, instead of building the whole XML string in memory. At
                    // 100,000 rows or fewer, the GetXml string is compressed in memory.
                    if (dataSet.Tables[0].Rows.Count > 100000)
                    {
                        string sTempFile = QlmFile.GetTempFileName(StringTable.Lookup(3542));
                        if (QlmFile.WriteDataSetXml(dataSet, sTempFile))
                        {
                            // The temporary file is deleted only after compression completes, so a
                            // failure leaves it in place for the catch below to log.
                            CompressFile(sTempFile, sOutFile);
                            QlmFile.FileDelete(sTempFile);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        byte[] bytes = CompressString(dataSet.GetXml());
                        QlmFile.WriteFileBytes(sOutFile, bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                string sErrorMsg = string.Format(StringTable.Lookup(3537), sOutFile, filename);
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, sErrorMsg, 5806, StringTable.Lookup(1554));
                return false;
            }
            return true;
        }
        //
        // Writes the XML text of a data set to a file.
        private bool WriteDataSetXmlToFile(string filename, string dataSetXml, string backupFolder)
        {
            string sOutFile = QlmString.PathCombine(backupFolder, filename);
            sOutFile = sOutFile + StringTable.Lookup(1690);
            if (!QlmUtils.FolderExists(backupFolder))
            {
                QlmFile.CreateDirectory(backupFolder);
            }
            else if (QlmFile.FileExists(sOutFile))
            {
                QlmFile.FileDelete(sOutFile);
            }
            dataSetXml = SanitizeXml(dataSetXml, filename);
            // The file is UTF-8 without a byte-order mark. Append mode adds nothing here, because
            // any previous file was deleted above.
            using (StreamWriter swOut = new StreamWriter(sOutFile, true, new UTF8Encoding(false)))
            {
                swOut.Write(dataSetXml);
            }
            return true;
        }
        //
        // Writes the compressed data of a data set to a file.
        private bool WriteCompressedBytesToFile(string filename, byte[] data, string backupFolder)
        {
            string sOutFile = QlmString.PathCombine(backupFolder, filename);
            sOutFile = sOutFile + StringTable.Lookup(63842);
            if (!QlmUtils.FolderExists(backupFolder))
            {
                QlmFile.CreateDirectory(backupFolder);
            }
            else if (QlmFile.FileExists(sOutFile))
            {
                QlmFile.FileDelete(sOutFile);
            }
            QlmFile.WriteFileBytes(sOutFile, data);
            return true;
        }
        //
        // Removes characters that are not valid in XML from all text values of the data set.
        private void SanitizeDataSet(DataSet dataSet, string tableName)
        {
            // A null or empty data set is left untouched.
            if (dataSet == null || dataSet.Tables.Count == 0)
            {
                return;
            }
            try
            {
                int iReplaced = 0;
                foreach (DataTable dataTable in dataSet.Tables)
                {
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        for (int iColumn = 0; iColumn < dataTable.Columns.Count; iColumn++)
                        {
                            object value = dataRow[iColumn];
                            // Only string values can hold characters that are invalid in XML;
                            // DBNull and other types are left as they are.
                            if (value == null || value == DBNull.Value || !(value is string))
                            {
                                continue;
                            }
                            string sOriginal = Convert.ToString(value);
                            string sCleaned = RemoveInvalidXmlCharacters(sOriginal);
                            if (sCleaned != sOriginal)
                            {
                                // A value is written back only when it actually changed, so
                                // iReplaced counts changed cells, not scanned ones.
                                dataRow[iColumn] = sCleaned;
                                iReplaced++;
                            }
                        }
                    }
                }
                if (iReplaced > 0)
                {
                    WarningEventWriter.LogWarning(IsApp.m_evtLog, string.Format(StringTable.Lookup(63778), iReplaced, tableName), 5808, StringTable.Lookup(63890));
                }
            }
            catch (Exception ex)
            {
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, string.Format(StringTable.Lookup(63896), tableName), 5809, StringTable.Lookup(63890));
            }
        }
        //
        // Removes characters that are not valid in XML from the XML text of a data set.
        private string SanitizeXml(string dataSetXml, string tableName)
        {
            if (string.IsNullOrEmpty(dataSetXml))
            {
                return dataSetXml;
            }
            try
            {
                string sCleaned = RemoveInvalidXmlCharacters(dataSetXml);
                if (sCleaned != dataSetXml)
                {
                    WarningEventWriter.LogWarning(IsApp.m_evtLog, string.Format(StringTable.Lookup(64487), tableName), 5811, StringTable.Lookup(64085));
                }
                return sCleaned;
            }
            catch (Exception ex)
            {
                ErrorLogger3.LogError(IsApp.m_evtLog, ex, string.Format(StringTable.Lookup(64091), tableName), 5812, StringTable.Lookup(64085));
                // If cleaning throws, the original text is returned so the backup is still
                // written.
                return dataSetXml;
            }
        }
        //
        private string RemoveInvalidXmlCharacters(string text)
        {
            return QlmUtils.RemoveInvalidXmlChars(text);
        }
        //
        // Determines the version of the web service and of the data source.
        private bool GetDataServiceVersions(WebServiceProfile wsp, out Version verService, out Version verBackup, out string errorMessage)
        {
            bool bSuccess = false;
            // If the server cannot be queried, verService stays at this application's own assembly
            // version.
            verService = Assembly.GetExecutingAssembly().GetName().Version;
            verBackup = null;
            errorMessage = string.Empty;
            string sVersion = null;
            string sServerName = null;
            try
            {
                DateTime dtServer = DateTime.MinValue;
                QlmLicense qlmLicenseEng = QlmUtils.CreateLicenseObject(false, m_qProxyServerData.ProxyServer,
                    m_qProxyServerData.ProxyUser, m_qProxyServerData.ProxyPassword, false);
                qlmLicenseEng.UserName = wsp.UserName;
                qlmLicenseEng.Password = wsp.Password;
                string sUrl;
                if (AlwaysBackupPrimary)
                    sUrl = wsp.PrimaryUrl;
                else
                    sUrl = wsp.Url;
                if (string.IsNullOrEmpty(sUrl))
                {
                    errorMessage = StringTable.Lookup(63384);
                    return false;
                }
                // The method returns the ping result alone. A server that answers the ping but not
                // GetServerInfo still succeeds, with verBackup left null. VersionIsOK then returns
                // false for null, so batching is off.
                bSuccess = qlmLicenseEng.PingServer(sUrl, ref errorMessage, ref dtServer);
                if (bSuccess)
                {
                    DateTime dtFirst = DateTime.MinValue;
                    DateTime dtSecond = DateTime.MinValue;
                    string sInfo1 = string.Empty;
                    string sInfo2 = string.Empty;
                    string sInfo3 = string.Empty;
                    string sDbVersion = string.Empty;
                    // The detailed query uses wsp.Url while the ping and the fallback below use
                    // sUrl, which is PrimaryUrl when AlwaysBackupPrimary is set.
                    if (qlmLicenseEng.GetServerInfo(wsp.Url, ref sVersion, ref sServerName, ref dtFirst, ref dtSecond,
                        ref sInfo1, ref sInfo2, ref sDbVersion, ref sInfo3))
                    {
                        // An empty version string maps to 100.0, which is at or above every
                        // minimum version in this class. Such a server is therefore treated as
                        // supporting every table and batching.
                        if (string.IsNullOrEmpty(sVersion))
                            verService = new Version(100, 0);
                        else
                            verService = new Version(sVersion);
                        if (string.IsNullOrEmpty(sDbVersion))
                            verBackup = new Version(100, 0);
                        else
                            verBackup = new Version(sDbVersion);
                    }
                    else if (qlmLicenseEng.GetServerInfo(sUrl, ref sVersion, ref sServerName, ref dtFirst, ref dtSecond))
                    {
                        // new Version throws on a malformed string, and the outer catch turns that
                        // into errorMessage.
                        Version verServer = new Version(sVersion);
                        verService = verServer;
                        verBackup = verServer;
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionMessageBuilder.Build(ex);
            }
            return bSuccess;
        }
        #endregion FILE_METHODS

        #region RELATED_METHODS
        //
        // Gets or sets the time of day after which a job runs within a specified 
        // range on any given day at least once. 
        private string m_sRunBetweenStart = StringTable.Lookup(31036);
        /// <summary>
        /// Gets or sets the earliest time of day at which this job may run in a given 
        /// 24 hour period.
        /// </summary>
        public string RunBetweenStart
        {
            get { return m_sRunBetweenStart; }
            set { m_sRunBetweenStart = value; }
        }
        //
        // Gets or sets the time of day before which a job runs within a specified 
        // range on any given day at least once. 
        string m_sRunBetweenEnd = StringTable.Lookup(32578);
        /// <summary>
        /// Gets or sets the latest time of day at which this job may run in a given 
        /// 24 hour period.
        /// </summary>
        public string RunBetweenEnd
        {
            get { return m_sRunBetweenEnd; }
            set { m_sRunBetweenEnd = value; }
        }
        // The number of each time unit between consecutive job task executions.
        private int m_iRunEvery;
        /// <summary>
        /// Gets or sets the frequency, in RunTimeUnit time intervals, between consecutive 
        /// job task executions.
        /// </summary>
        public int RunEvery
        {
            get { return m_iRunEvery; }
            set { m_iRunEvery = value; }
        }
        //
        // The unit of the interval between consecutive job task executions.
        private RunUnits m_eRunTimeUnit = RunUnits.Days;
        public enum RunUnits
        {
            Days = 0,
            Hours = 1,
            Minutes = 2
        }
        /// <summary>
        /// Gets or sets the unit (minutes, hours or days) of the interval between 
        /// consecutive job task executions.
        /// </summary>
        public RunUnits RunTimeUnit
        {
            get { return m_eRunTimeUnit; }
            set { m_eRunTimeUnit = value; }
        }

        /// <summary>
        /// Returns the string name of the job.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Name;
        }
        /// <summary>
        /// Gets or sets the name of the job.
        /// </summary>
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }
        /// <summary>
        /// Gets or sets the flag that enables and disables this backup job.
        /// </summary>
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        #endregion RELATED_METHODS
    }
}
