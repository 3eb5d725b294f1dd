/*
 * Runs one named backup job: it copies license-server tables through a web service profile into
 * timestamped folders on disk, and it can restore those files to the active site or the
 * disaster-recovery site. PerformBackup first checks the server with CanBackupPerform. It then
 * passes each included, version-compatible table from BackupTables to BackupTableData, which
 * fetches the data in one call or in batches through GetTableDataInBatches and writes it with one
 * of the Save methods. Results go into the caller's BackupResult list, and the outcome is recorded
 * on the shared BackupLogger, whose LastRun also moves forward when GetBackupSets scans existing
 * set folders. RestoreBackup and RestoreToDRSite read the saved files back through
 * QlmLicense.UpdateDataSet, and CompareSites compares order totals between the primary and DR
 * sites to set SyncStatus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;

using IsUtils;

using QlmLicenseLib;
using QlmDataLib;
using QlmServerUtils;

namespace QlmUIUtils
{
    public partial class BackupJob
    {
        private const string clsName = nameof(BackupJob);

        /// <summary>
        /// Unit for RunEvery. The first constructor never sets it, so a job built that way keeps
        /// Days, the enum's zero value.
        /// </summary>
        public enum RunUnits { Days, Hours, Minutes }

        /// <summary>
        /// Default run window covering the whole day; the second constructor keeps these values
        /// when it receives a null or empty start or end.
        /// </summary>
        const string c_DefaultRunBetweenStart = "0:00";
        const string c_DefaultRunBetweenEnd = "23:59";

        #region Public Members

        /// <summary>
        /// Holds LastRun, LastRunStatus and LastRunMessage for this job. Both constructors create
        /// it with this job, and the read-only properties further down forward to it. PerformBackup
        /// and GetBackupSets write its fields.
        /// </summary>
        BackupLogger m_BackupLogger = null;
        public BackupLogger BackupLogger
        {
            get { return m_BackupLogger; }
            set { m_BackupLogger = value; }
        }

        /// <summary>
        /// Tables PerformBackup walks, in list order. Both constructors append the defaults from
        /// AddDefaultBackupTables, so assigning a new list through the setter replaces that whole
        /// set.
        /// </summary>
        List<BackupTable> m_BackupTables = new List<BackupTable>();
        public List<BackupTable> BackupTables
        {
            get { return m_BackupTables; }
            set { m_BackupTables = value; }
        }

        bool m_Enabled = false;
        string m_Name;
        /// <summary>
        /// Interval paired with m_RunTimeUnit; the first constructor leaves it at 0.
        /// </summary>
        int m_RunEvery = 0;
        RunUnits m_RunTimeUnit;
        /// <summary>
        /// Gates RestoreToDRSite: while false, that method returns true without restoring anything.
        /// </summary>
        bool m_AutoRestoreToDR = false;
        /// <summary>
        /// When true, CanBackupPerform pings and BackupTableData reads from the profile's Url; when
        /// false, both use ActiveUrl instead.
        /// </summary>
        bool m_AlwaysBackupPrimary = true;
        /// <summary>
        /// Root folder. Each job writes under Path.Combine(m_BackupFolder, Name), with one
        /// timestamped subfolder per backup run.
        /// </summary>
        string m_BackupFolder;
        /// <summary>
        /// Profile that CompareSites uses; PerformBackup and the restore methods take their profile
        /// as an argument instead. It stays null with the first constructor, which makes
        /// CompareSites return false for an enabled job.
        /// </summary>
        QlmServerUtils.WebServiceProfile m_WebSvcProfile;
        string m_RunBetweenStart = c_DefaultRunBetweenStart;
        string m_RunBetweenEnd = c_DefaultRunBetweenEnd;
        /// <summary>
        /// Largest order-count gap between primary and DR that CompareSites still reports as a
        /// warning; with the default 50, a gap of 50 is a warning and a gap of 51 is an error.
        /// </summary>
        int m_SyncErrorThreshold = 50;
        string m_AdminEmails = null;
        /// <summary>
        /// Chooses the on-disk format in BackupTableData. When true it writes compressed data sets
        /// or the raw server bytes; when false it writes XML or decoded text.
        /// </summary>
        bool m_SaveCompressed = true;
        /// <summary>
        /// Allows batch retrieval for tables whose version settings ask for it; when false, such
        /// tables use the single-request path in BackupTableData.
        /// </summary>
        bool m_EnableBatchBackup = true;
        int m_BackupTimeout = 60;

        // These are updated when the CompareSites() method is called.
        QlmLicenseLib.IDashboardInfo m_PrimarySiteInfo = new QlmLicenseLib.DashboardInfo();
        QlmLicenseLib.IDashboardInfo m_DRSiteInfo = new QlmLicenseLib.DashboardInfo();
        public QlmLicenseLib.IDashboardInfo PrimarySiteInfo { get { return m_PrimarySiteInfo; } set { m_PrimarySiteInfo = value; } }
        public QlmLicenseLib.IDashboardInfo DRSiteInfo { get { return m_DRSiteInfo; } set { m_DRSiteInfo = value; } }

        /// <summary>
        /// Proxy settings passed into every QlmDataConnection this class creates. The property is
        /// write-only, so callers can replace it but cannot read it back.
        /// </summary>
        QlmLicenseLib.QlmProxyData m_ProxyData = new QlmLicenseLib.QlmProxyData();
        public QlmLicenseLib.QlmProxyData ProxyServerData { set { m_ProxyData = value; } }

        /// <summary>
        /// Cache filled by GetBackupSets; it is rebuilt only when it is empty or when a reload is
        /// requested.
        /// </summary>
        List<BackupSet> m_BackupSets = new List<BackupSet>();

        /// <summary>
        /// Result of the last CompareSites call. The sign of primary order total minus DR order
        /// total picks which side exceeds, and SyncErrorThreshold separates warning from error.
        /// </summary>
        public enum ESyncStatus
        {
            None = 0,
            InSync = 1,
            PrimaryExceedsDR_Warning = 2,
            PrimaryExceedsDR_Error = 3,
            DRExceedsPrimary_Warning = 4,
            DRExceedsPrimary_Error = 5
        }

        /// <summary>
        /// Stays None until CompareSites reads both sites, because the status is only set when a DR
        /// URL is configured.
        /// </summary>
        ESyncStatus m_SyncStatus = ESyncStatus.None;
        #endregion

        #region Constructors

        /// <summary>
        /// Minimal job: enabled, with no web service profile, RunEvery 0 and the full-day window.
        /// Compression and batch backup keep their true field defaults.
        /// </summary>
        public BackupJob(string name, string backupFolder)
        {
            m_Name = name;
            m_Enabled = true;
            m_AutoRestoreToDR = false;
            m_AlwaysBackupPrimary = true;
            m_BackupFolder = backupFolder;
            m_BackupLogger = new BackupLogger(this);

            AddDefaultBackupTables();
        }

        /// <summary>
        /// Full constructor for a configured job; empty run-window strings fall back to the
        /// full-day defaults.
        /// </summary>
        public BackupJob(string name, bool enabled, int runEvery, RunUnits runTimeUnit, QlmServerUtils.WebServiceProfile webServiceProfile, bool autoRestoreToDR, bool alwaysBackupPrimary,
                                    string backupFolder, bool saveCompressed, bool enableBatchBackup, string runBetweenStart, string runBetweenEnd)
        {
            m_Name = name;
            m_Enabled = enabled;
            m_RunEvery = runEvery;
            m_RunTimeUnit = runTimeUnit;
            m_WebSvcProfile = webServiceProfile;
            m_AutoRestoreToDR = autoRestoreToDR;
            m_AlwaysBackupPrimary = alwaysBackupPrimary;

            // Sets the folder and the two format flags through the same public method that callers
            // can use later to change them.
            Initialize(backupFolder, saveCompressed, enableBatchBackup);

            if (!string.IsNullOrEmpty(runBetweenStart))
            {
                m_RunBetweenStart = runBetweenStart;
            }

            if (!string.IsNullOrEmpty(runBetweenEnd))
            {
                m_RunBetweenEnd = runBetweenEnd;
            }

            m_BackupLogger = new BackupLogger(this);

            AddDefaultBackupTables();
        }
        #endregion

        #region ToString Override
        public override string ToString()
        {
            return Name;
        }
        #endregion

        #region Properties
        public string Name { get => m_Name; set => m_Name = value; }
        public bool Enabled { get => m_Enabled; set => m_Enabled = value; }
        public int RunEvery { get => m_RunEvery; set => m_RunEvery = value; }
        public string RunBetweenStart { get => m_RunBetweenStart; set => m_RunBetweenStart = value; }
        public string RunBetweenEnd { get => m_RunBetweenEnd; set => m_RunBetweenEnd = value; }
        public RunUnits RunTimeUnit { get => m_RunTimeUnit; set => m_RunTimeUnit = value; }
        public WebServiceProfile WebSvcProfile { get => m_WebSvcProfile; set => m_WebSvcProfile = value; }
        /// <summary>
        /// Reads through GetBackupSets(false). The first access scans the job folder, and later
        /// accesses return the same cached list object.
        /// </summary>
        public List<BackupSet> BackupSets { get => GetBackupSets(false);  }
        /// <summary>
        /// These three forward to m_BackupLogger, so they reflect the last backup run or the newest
        /// set folder found by GetBackupSets.
        /// </summary>
        public DateTime LastRun { get => m_BackupLogger.LastRun;  }
        public BackupLogger.BackupStatus LastRunStatus { get => m_BackupLogger.LastRunStatus;  }
        public string LastRunMessage { get => m_BackupLogger.LastRunMessage; }
        public bool AutoRestoreToDR { get => m_AutoRestoreToDR; set => m_AutoRestoreToDR = value; }
        public bool AlwaysBackupPrimary { get => m_AlwaysBackupPrimary; set => m_AlwaysBackupPrimary = value; }
        public int SyncErrorThreshold { get => m_SyncErrorThreshold; set => m_SyncErrorThreshold = value; }
        public ESyncStatus SyncStatus { get => m_SyncStatus; set => m_SyncStatus = value; }
        public int BackupTimeout { get => m_BackupTimeout; set => m_BackupTimeout = value; }
        public string AdminEmails { get => m_AdminEmails; set => m_AdminEmails = value; }
        public bool SaveCompressed { get => m_SaveCompressed; set => m_SaveCompressed = value; }
        public bool EnableBatchBackup { get => m_EnableBatchBackup; set => m_EnableBatchBackup = value; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Only assigns fields. It does not create the folder; the Save methods create it on the
        /// first write.
        /// </summary>
        public void Initialize(string _backupFolder, bool _saveCompressed, bool _enableBatchBackup)
        {
            m_BackupFolder = _backupFolder;
            m_SaveCompressed = _saveCompressed;
            m_EnableBatchBackup = _enableBatchBackup;
        }

        /// <summary>
        /// Builds one BackupSet per subfolder of the job folder and caches the list in
        /// m_BackupSets. Passing reload true clears the cache first; otherwise a non-empty cache is
        /// returned as is. An empty list triggers a new scan on the next call. The returned object
        /// is the cache itself, so callers that modify it change what later calls see.
        /// </summary>
        public List<BackupSet> GetBackupSets(bool reload)
        {
            try
            {
                if (reload)
                {
                    m_BackupSets.Clear();
                }

                if (m_BackupSets.Count > 0)
                {
                    return m_BackupSets;
                }

                // A missing job folder is not an error: the method returns the empty list.
                string fullBackupPath = Path.Combine(m_BackupFolder, Name);

                if (Directory.Exists(fullBackupPath))
                {
                    string[] _folders = Directory.GetDirectories(fullBackupPath);

                    for (int i = 0; i < _folders.Length; i++)
                    {
                        string _folder = _folders[i];

                        try
                        {
                            BackupSet _backupSet = new BackupSet();

                            _backupSet.BackupLocation = _folder;
                            _backupSet.BackupsetName = Path.GetFileName(_folder);
                            _backupSet.BackupJob = this;

                            // The name of a backup set folder is the timestamp of the backup.
                            _backupSet.BackupTime = DateTime.ParseExact(_backupSet.BackupsetName, ResourceStrings.GetMessage(209768), CultureInfo.InvariantCulture);

                            // Each set gets a single file entry whose name is a fixed resource
                            // string, not a listing of the folder's actual files.
                            BackupFile _backupFile = new BackupFile();
                            _backupFile.Filename = ResourceStrings.GetMessage(209757);
                            _backupSet.BackupFiles.Add(_backupFile);

                            // Keeps LastRun at the newest set time seen, so a scan can move it
                            // forward but never back. For example, folders parsed as 09:00 and
                            // 10:00 after a LastRun of 08:00 leave it at 10:00.
                            if (LastRun < _backupSet.BackupTime)
                            {
                                m_BackupLogger.LastRun = _backupSet.BackupTime;
                            }

                            m_BackupSets.Add(_backupSet);
                        }
                        catch (Exception folderEx)
                        {
                            // A folder whose name does not parse with the resource date format
                            // lands here. It is logged and skipped, and the scan goes on with the
                            // next folder.
                            nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                             folderEx,
                                                             "Function: GetBackupSets (FindingBackupSets)",
                                                             5730, ResourceStrings.GetMessage(209839));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-folder loop, such as a failing directory listing, are
                // logged, and the sets found so far are returned.
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                          ex,
                                          "Function: GetBackupSets",
                                          5705, ResourceStrings.GetMessage(209839));
            }

            return m_BackupSets;
        }

        /// <summary>
        /// True when the web service API version is at least 11.1.19032.2; for example,
        /// 11.1.19032.1 gives false and 100.0 gives true. PerformBackup computes this once and
        /// BackupTableData uses it to decide whether batch retrieval is allowed.
        /// </summary>
        bool IsValidWsApiVersion(Version _version)
        {
            try
            {
                Version _minApiVersion = new Version(11, 1, 19032, 2);
                return _version >= _minApiVersion;
            }
            catch (Exception ex)
            {
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                      ex,
                                      $"Function: IsValidWsApiVersion (_version = {_version})", 5800, ResourceStrings.GetMessage(212050));
            }

            return false;
        }

        /// <summary>
        /// Backs up every included, server-compatible table into a new timestamped folder. It
        /// appends one result per table attempted, or a single Error entry if the server check
        /// fails. Returns true when no table failed without IgnoreErrors. tgtBackupFolder is set to
        /// the new folder once the server check passes and is left unchanged when the check fails.
        /// </summary>
        public bool PerformBackup(QlmServerUtils.WebServiceProfile wsp, ref string tgtBackupFolder, int tableBackupTimeout, int batchSize, List<QlmUIUtils.BackupResult> results)
        {
            bool tempRet = false;
            bool ret = true;
            bool anyTableSucceeded = false;

            try
            {
                Version serverVersion, apiVersion;
                string exMsg;

                // A false result (no URL, a failed ping, or an exception before the ping finished)
                // ends the run with one Error result before any folder path is built.
                if (!CanBackupPerform(wsp, out serverVersion, out apiVersion, out exMsg))
                {
                    nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                     $"! Error testing WebService Version: {exMsg}", 5790, "Function: PerformBackup");

                    results.Add(new BackupResult(Name, string.Empty, exMsg, BackupResult.BackupResultType.Error));
                    return false;
                }

                nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                       $"Server Version: {apiVersion}", 5795, "Function: PerformBackup");

                // Job folder; the timestamped subfolder is appended below. The Save methods create
                // the folder on disk only when a table is written.
                tgtBackupFolder = Path.Combine(m_BackupFolder, Name);

                // Mark the starting timestamp as we start to begin the backup of all the tables.
                DateTime backupDateTime = DateTime.Now;

                // Windows file names cannot contain ':', so any colon the resource time format
                // produces is replaced; for example, 14:05:30 becomes 14-05-30.
                string subFolder = backupDateTime.ToString(ResourceStrings.GetMessage(251397));
                subFolder = subFolder.Replace(':', '-');

                // Put the current timestamp in the backup folder to create a unique folder name in the parent backup folder.
                tgtBackupFolder = Path.Combine(tgtBackupFolder, subFolder);

                // Computed once per run and passed to every table, so batch retrieval is allowed
                // or refused for the whole job at once.
                bool isValidApiVersion = IsValidWsApiVersion(apiVersion);

                nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                       string.Format(ResourceStrings.GetMessage(251375), isValidApiVersion), 5810, "Function: PerformBackup");

                string retMsg = string.Empty;

                // Tables that are not included or not compatible with serverVersion are skipped
                // silently: they add no result and do not affect ret.
                foreach (BackupTable mTable in BackupTables)
                {
                    try
                    {
                        if (mTable.Included)
                        {
                            if (mTable.IsVersionCompatibleWithServer(serverVersion))
                            {
                                // BackupTableData rethrows its own failures as exceptions. They
                                // land in the per-table catch below, so one failing table does not
                                // stop the others.
                                tempRet = BackupTableData(wsp, mTable, tgtBackupFolder, tableBackupTimeout, batchSize, isValidApiVersion, serverVersion, out retMsg);

                                if (tempRet)
                                {
                                    string resultMessage = string.Format(ResourceStrings.GetMessage(251432), wsp.Name, mTable.TableName, DateTime.Now);

                                    results.Add(new BackupResult(Name, mTable.TableName, resultMessage, BackupResult.BackupResultType.Information));

                                    anyTableSucceeded = true;
                                }
                                else if (mTable.IgnoreErrors)
                                {
                                    // With IgnoreErrors, a failed table still counts as success
                                    // for ret, but it is reported as a Warning and does not set
                                    // anyTableSucceeded.
                                    tempRet = true;

                                    string resultMessage = string.Format(ResourceStrings.GetMessage(251458), wsp.Name, mTable.TableName, DateTime.Now);

                                    results.Add(new BackupResult(Name, mTable.TableName, resultMessage + retMsg, BackupResult.BackupResultType.Warning));
                                }
                                else
                                {
                                    string resultMessage = string.Format(ResourceStrings.GetMessage(251458), wsp.Name, mTable.TableName, DateTime.Now);

                                    results.Add(new BackupResult(Name, mTable.TableName, resultMessage + retMsg, BackupResult.BackupResultType.Error));
                                }

                                // ret becomes false on the first hard failure and stays false for
                                // the rest of the run.
                                ret &= tempRet;
                            }
                        }
                    }
                    catch (Exception t)
                    {
                        // An exception for one table marks the run failed and records its message,
                        // then the loop continues with the next table.
                        ret = false;

                        results.Add(new BackupResult(Name, mTable.TableName, t.ErrMsg(), BackupResult.BackupResultType.Error));
                    }
                }

                // Built from the whole results list, so entries the caller added before this call
                // are included too.
                string aggregateMessages = BackupResult.GetAggregateMessages(results);

                // There are three outcomes: all passed, some passed, or none passed. LastRun moves
                // forward only in the first two, so a fully failed run keeps the previous LastRun.
                // If no table was attempted at all, ret stays true and the run is recorded as
                // Succeeded.
                if (ret)
                {
                    // Save the timestamp when the backup of all tables completed successfully.
                    m_BackupLogger.LastRun = backupDateTime;
                    m_BackupLogger.LastRunStatus = BackupLogger.BackupStatus.Succeeded;
                    m_BackupLogger.LastRunMessage = ResourceStrings.GetMessage(251514);
                }
                else if (anyTableSucceeded)
                {
                    m_BackupLogger.LastRunMessage = aggregateMessages;
                    m_BackupLogger.LastRun = backupDateTime;
                    m_BackupLogger.LastRunStatus = BackupLogger.BackupStatus.PartiallySucceeded;
                }
                else
                {
                    m_BackupLogger.LastRunMessage = aggregateMessages;
                    m_BackupLogger.LastRunStatus = BackupLogger.BackupStatus.Failed;

                    nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                    aggregateMessages, 5730, "Function: PerformBackup");
                }
            }
            catch (Exception ex2)
            {
                // A failure outside the table loop is logged and returned as false without
                // touching the logger.
                ret = false;

                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                          ex2,
                                          5731, "Function: PerformBackup");
            }

            return ret;
        }

        /// <summary>
        /// Deletes the whole job folder with every backup set in it; a folder that does not exist
        /// still counts as success. The cached m_BackupSets list is not cleared here, so call
        /// GetBackupSets(true) to see the change.
        /// </summary>
        public bool RemoveBackup()
        {
            bool ret = false;

            try
            {
                string tgtBackupFolder = Path.Combine(m_BackupFolder, Name);

                if (Directory.Exists(tgtBackupFolder))
                {
                    FileIO.Helpers.DeleteFolder(tgtBackupFolder, true);
                }

                ret = true;
            }
            catch (Exception ex2)
            {
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                          ex2,
                                         "Function: RemoveBackup", 5715, ResourceStrings.GetMessage(253479));
            }
            return ret;
        }

        /// <summary>
        /// Takes the set folder's full path, not its name, and deletes it recursively; errors are
        /// logged and returned as false.
        /// </summary>
        public bool RemoveBackupSet(string backupSet)
        {
            bool ret = false;

            try
            {
                FileIO.Helpers.DeleteFolder(backupSet, true);
                ret = true;
            }
            catch (Exception ex2)
            {
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                          ex2,
                                         "Function: RemoveBackupSet", 5720, ResourceStrings.GetMessage(253532));
            }
            return ret;
        }

        /// <summary>
        /// Restore a backup for a specific Web Service, where the backup is specified via the backup's folder name.
        /// </summary>
        public bool RestoreBackup(QlmServerUtils.WebServiceProfile wsp, bool restoreToDRSite, BackupSet backupSet, int tableBackupTimeout, int batchSize, List<QlmUIUtils.BackupResult> results)
        {
            // The overall result is true only if every selected file restores with an Information
            // result; a Warning or Error for any file makes it false. An exception stops the loop
            // and leaves ret at the value reached so far.
            bool ret = true;

            try
            {
                foreach (BackupFile backupFile in backupSet.BackupFiles)
                {
                    // We are only looping thru the files that were set at backup time.
                    if (backupFile.Selected)
                    {
                        // Filename is used as the data-set file path handed to the per-table
                        // RestoreBackup overload.
                        string tgtBackupFile = backupFile.Filename;

                        string restoreMessage;

                        BackupResult.BackupResultType tempRet = RestoreBackup(wsp, restoreToDRSite, backupFile.TableName, tgtBackupFile, tableBackupTimeout, batchSize, out restoreMessage);

                        // Each restored file adds one result entry, named after the profile rather
                        // than the job.
                        results.Add(new BackupResult(wsp.Name, backupFile.TableName, restoreMessage, tempRet));

                        ret &= (tempRet == BackupResult.BackupResultType.Information);
                    }
                }
            }
            catch (Exception ex2)
            {
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                          ex2,
                                          5721, "Function: RestoreBackup");
            }

            return ret;
        }

        /// <summary>
        /// Attempt to restore Backup DataSet to Table
        /// </summary>
        public bool RestoreBackup_New(QlmServerUtils.WebServiceProfile wsp, bool restoreToDRSite, string table, string dataSetFile, int tableBackupTimeout, int batchSize, out string result)
        {
            bool ret = true;
            result = string.Empty;

            try
            {
                // A missing file is logged as an error but returns true with an empty result, so a
                // caller does not count it as a failure.
                if (!File.Exists(dataSetFile))
                {
                    nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                     $"AppSite file is empty, skipping restore.  (file: {dataSetFile})", 5760, ResourceStrings.GetMessage(253622));
                    return true;
                }

                QlmLicenseLib.QlmLicense Lic = new QlmDataConnection(wsp, m_ProxyData).GetLicenseObject(wsp);
                // The timeout argument is in minutes and the license object takes milliseconds, so
                // 5 becomes 300000.
                Lic.Timeout = tableBackupTimeout * 60 * 1000;

                // restoreToDRSite picks the target: the profile's DR URL or its active URL.
                if (restoreToDRSite)
                    Lic.DefaultWebServiceUrl = wsp.DisasterRecoveryUrl;
                else
                    Lic.DefaultWebServiceUrl = wsp.ActiveUrl;

                string errorLog = string.Empty;

                // This method loads the file into an in-memory dataset then calls the API to create the records from it.
                if (!Lic.UpdateDataSet(string.Empty, dataSetFile, table, batchSize, out errorLog))
                {
                    result = $"Failed to restore File ({Path.GetFileName(dataSetFile)}) for Web Service ({wsp.Name})!  Error Message: {errorLog}";
                    ret = false;
                }
            }
            catch (Exception ex)
            {
                result = $"Failed to restore for Web Service ({wsp.Name}), Table ({table}): {ex.ErrMsg()}";

                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog, result, 5754, ResourceStrings.GetMessage(253622));
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Attempt to restore Backup DataSet to Table
        /// </summary>
        public BackupResult.BackupResultType RestoreBackup(QlmServerUtils.WebServiceProfile wsp, bool restoreToDRSite, string table, string dataSetFile, int tableBackupTimeout, int batchSize, out string result)
        {
            BackupResult.BackupResultType ret = BackupResult.BackupResultType.Error;
            result = string.Empty;

            try
            {
                // A missing file and a zero-length file both count as nothing to restore. Either
                // returns Information with an empty message, so RestoreBackup over a set treats it
                // as success.
                if (!File.Exists(dataSetFile))
                {
                    return BackupResult.BackupResultType.Information;
                }

                FileInfo dataSetFileInfo = new FileInfo(dataSetFile);
                if (dataSetFileInfo.Length == 0)
                {
                    return BackupResult.BackupResultType.Information;
                }

                QlmLicenseLib.QlmLicense Lic = new QlmDataConnection(wsp, m_ProxyData).GetLicenseObject(wsp);

                // Same minutes-to-milliseconds conversion as the backup path: 10 minutes gives
                // 600000.
                Lic.Timeout = tableBackupTimeout * 60 * 1000;

                if (restoreToDRSite)
                    Lic.DefaultWebServiceUrl = wsp.DisasterRecoveryUrl;
                else
                    Lic.DefaultWebServiceUrl = wsp.ActiveUrl;


                // Start time for the elapsed seconds logged after UpdateDataSet returns.
                DateTime tBeg = DateTime.Now;

                // How many MB based on bytes...
                string tableFileSize = FileIO.Helpers.GetFileSizeInMegabytes(dataSetFileInfo.Length);

                // Log the start of the restore of a table
                nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                       string.Format(ResourceStrings.GetMessage(252441), wsp.Name, table, tBeg, Lic.Timeout, tableFileSize, dataSetFile),
                                                       5751, "Function: RestoreBackup");

                // Resets the shared BackupUtils cancel flag before this table's restore begins.
                BackupUtils.RestoreCancelled = false;

                string errorLog = string.Empty;

                // This method loads the file into an in-memory dataset then calls the API to create the records from it.
                bool restoreResult = Lic.UpdateDataSet(string.Empty, dataSetFile, table, batchSize, out errorLog);

                DateTime tEnd = DateTime.Now;
                TimeSpan elapsedTime = tEnd - tBeg;

                // A call that succeeds but returns error text is downgraded to Warning, with the
                // text appended to the message; RestoreBackup over a set then counts that file as
                // failed.
                if (restoreResult)
                {
                    result = $"Restoring table ({table}) data from {Path.GetFileName(dataSetFile)} to Web Service ({wsp.Name}).";

                    if (!string.IsNullOrEmpty(errorLog))
                    {
                        result += $"{Environment.NewLine}{errorLog}";
                        ret = BackupResult.BackupResultType.Warning;
                    }
                    else
                    {
                        ret = BackupResult.BackupResultType.Information;
                    }

                    nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                           string.Format(ResourceStrings.GetMessage(252678), wsp.Name, table, tEnd, restoreResult, elapsedTime.TotalSeconds),
                                                           5752, "Function: RestoreBackup");
                }
                else
                {
                    result = $"Unable to restore from File ({Path.GetFileName(dataSetFile)}).  Web Service Target ({wsp.Name}), Error Message ({errorLog}).";

                    nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                     string.Format(ResourceStrings.GetMessage(252820), wsp.Name, table, tEnd, result, elapsedTime.TotalSeconds),
                                                     5753, "Function: RestoreBackup");

                    ret = BackupResult.BackupResultType.Error;
                }
            }
            catch (Exception ex)
            {
                // Exceptions become an Error with a message naming the profile and table, logged
                // under the same event number as the other restore failure paths.
                result = $"Failed to restore for Web Service ({wsp.Name}), Table ({table}): {ex.ErrMsg()}";

                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                          result, 5754, "Function: RestoreBackup");
                ret = BackupResult.BackupResultType.Error;
            }

            return ret;
        }

        /// <summary>
        /// Lists the files in a set folder through BackupUtils.GetFileListing; the argument is the
        /// set's path, not its name.
        /// </summary>
        public string[] GetBackupSetTables(string backupSet)
        {
            return BackupUtils.GetFileListing(backupSet);
        }
        #endregion

        /// <summary>
        /// Restores the files of the run folder just written into the profile's DR site. Returns
        /// true without doing anything when AutoRestoreToDR is off or no DR URL is set. Returns
        /// false with a Warning result when the DR URL equals the active URL, compared
        /// case-insensitively.
        /// </summary>
        public bool RestoreToDRSite(QlmServerUtils.WebServiceProfile wsp, string thisBackupFolder, int tableBackupTimeout, int batchSize, List<QlmUIUtils.BackupResult> results)
        {
            bool ret = true;

            // Added a setting to allow auto-restore to DR site to get disabled for companies who want to manually move databases onto their DR site.
            if (AutoRestoreToDR)
            {
                //If we have defined a DR site for the WebServiceProfile
                if (!string.IsNullOrEmpty(wsp.DisasterRecoveryUrl))
                {
                    // The DR site must not be the site the backup was taken from.
                    if (string.Compare(wsp.ActiveUrl, wsp.DisasterRecoveryUrl, true) == 0)
                    {
                        results.Add(new BackupResult(wsp.Name, string.Empty, string.Format(ResourceStrings.GetMessage(246045), Name), BackupResult.BackupResultType.Warning));

                        return false;
                    }

                    //Found a backup set to reference
                    BackupSet directoryBackupSet = new BackupSet();

                    // The set is built from the folder path and filled by LoadFiles, unlike
                    // GetBackupSets, which adds one fixed file entry; RestoreBackup then restores
                    // only the entries whose Selected flag is set.
                    directoryBackupSet.BackupLocation = thisBackupFolder;
                    directoryBackupSet.BackupJob = this;
                    directoryBackupSet.LoadFiles();

                    //Restore the data to the DR site
                    ret = (RestoreBackup(wsp, true, directoryBackupSet, tableBackupTimeout, batchSize, results));

                    // On failure, the log receives the aggregate of the entire results list,
                    // including earlier backup entries when the caller passes the same list to
                    // both calls.
                    if (!ret)
                    {
                        nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                  BackupResult.GetAggregateMessages(results), 5735, "Function: RestoreToDRSite");
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads dashboard info from the profile's Url (AlwaysBackupPrimary is not consulted) and,
        /// if a DR URL is set, from the DR site, then sets SyncStatus from the difference in
        /// TotalOrders. Returns true for a disabled job and false when no profile is set. Otherwise
        /// it returns true once the primary read succeeds, even if the DR read then throws. Errors
        /// are appended to errorMessage rather than replacing it.
        /// </summary>
        public bool CompareSites(ref string errorMessage)
        {
            bool ret = false;

            try
            {
                // first check to see if backup job is enabled...
                if (!Enabled)
                {
                    // Job is disabled
                    return true;
                }
                else if (m_WebSvcProfile == null)
                {
                    // webSvcInfo isn't set... something wrong.
                    return false;
                }
                else
                {
                    QlmLicenseLib.QlmLicense Lic = new QlmDataConnection(m_WebSvcProfile, m_ProxyData).GetLicenseObject(m_WebSvcProfile);

                    try
                    {
                        // Get Primary Count
                        m_PrimarySiteInfo = Lic.GetDashboardInfo(m_WebSvcProfile.Url, 0, 0);

                        ret = true;

                        // Now get DR Count
                        if (!string.IsNullOrEmpty(m_WebSvcProfile.DisasterRecoveryUrl))
                        {
                            m_DRSiteInfo = Lic.GetDashboardInfo(m_WebSvcProfile.DisasterRecoveryUrl, 0, 0);

                            // With the default threshold of 50: primary 180 and DR 100 give 80,
                            // PrimaryExceedsDR_Error; primary 130 gives 30,
                            // PrimaryExceedsDR_Warning; primary 100 and DR 150 give -50,
                            // DRExceedsPrimary_Warning, because the test is strictly greater than.
                            int licenseDifference = m_PrimarySiteInfo.TotalOrders - m_DRSiteInfo.TotalOrders;

                            // Compare the difference between primary and DR
                            if (licenseDifference == 0)
                            {
                                m_SyncStatus = ESyncStatus.InSync;
                            }
                            else if (licenseDifference > 0)
                            {
                                // Primary has more...
                                if (licenseDifference > SyncErrorThreshold)
                                {
                                    m_SyncStatus = ESyncStatus.PrimaryExceedsDR_Error;
                                }
                                else
                                {
                                    m_SyncStatus = ESyncStatus.PrimaryExceedsDR_Warning;
                                }
                            }
                            else
                            {
                                // DR Site has more...
                                if (Math.Abs(licenseDifference) > SyncErrorThreshold)
                                {
                                    m_SyncStatus = ESyncStatus.DRExceedsPrimary_Error;
                                }
                                else
                                {
                                    m_SyncStatus = ESyncStatus.DRExceedsPrimary_Warning;
                                }
                            }
                        }
                    }
                    catch (Exception t)
                    {
                        errorMessage += t.ErrMsg();
                    }
                }
            }
            catch (Exception bex)
            {
                errorMessage += bex.ErrMsg();
            }

            return ret;
        }

        /// <summary>
        /// Fills m_BackupTables with the default table list in backup order. Each entry names a
        /// table, two flags, and version information beginning at a minimum server version. Tables
        /// with a key column name it here (ID, InstallID, OrganizationID, TemplateID).
        /// PerformBackup backs up only those whose IsVersionCompatibleWithServer accepts the server
        /// version.
        /// </summary>
        private void AddDefaultBackupTables()
        {
            List<BackupTableVersionInformation> analyticsInstallsVersions;
            string legacyMembershipUntilVersion;

            m_BackupTables.Add(new BackupTable("ActivationAttempts", true, true, new BackupTableVersionInformation("3.0.0.0", true, "ID", true)));

            m_BackupTables.Add(new BackupTable("ActivationLog", true, false, new BackupTableVersionInformation("3.0.0.0", true, "ID", true)));
            m_BackupTables.Add(new BackupTable("AffiliateKeys", true, false, new BackupTableVersionInformation("3.0.0.0", false, "", false)));

            m_BackupTables.Add(new BackupTable("Affiliates", true, false, new BackupTableVersionInformation("3.0.0.0", false, "", false)));
            m_BackupTables.Add(new BackupTable("CommerceProviders", true, false, new BackupTableVersionInformation("3.0.0.0", false, "", false)));

            m_BackupTables.Add(new BackupTable("Customers", true, false, new BackupTableVersionInformation("3.0.0.0", true, "ID", true)));
            m_BackupTables.Add(new BackupTable("DbInfo", true, false, new BackupTableVersionInformation("3.0.0.0", false, "", false)));

            m_BackupTables.Add(new BackupTable("EventLog", false, true, new BackupTableVersionInformation("3.0.0.0", true, "ID", true)));
            m_BackupTables.Add(new BackupTable("IllegalComputers", true, true, new BackupTableVersionInformation("3.0.0.0", true, "ID", true)));

            m_BackupTables.Add(new BackupTable("LicenseKeys", true, false, new BackupTableVersionInformation("3.0.0.0", true, "ID", true)));
            m_BackupTables.Add(new BackupTable("LicenseKeysHistory", true, true, new BackupTableVersionInformation("3.0.0.0", true, "ID", true)));

            m_BackupTables.Add(new BackupTable("Products", true, false, new BackupTableVersionInformation("3.0.0.0", false, "", false)));
            // AnalyticsInstalls has two version entries: one from 7.0.13287.4 without a key column
            // and one from 17.1.23279.1 with InstallID. BackupTableData calls
            // SetBackupVersionInformation with the server version before it reads
            // CurrentBackupVersionInformation.
            analyticsInstallsVersions = new List<BackupTableVersionInformation>();

            analyticsInstallsVersions.Add(new BackupTableVersionInformation("7.0.13287.4", false, "", false));
            analyticsInstallsVersions.Add(new BackupTableVersionInformation("17.1.23279.1", true, "InstallID", false));

            m_BackupTables.Add(new BackupTable("AnalyticsInstalls", true, true, analyticsInstallsVersions));
            m_BackupTables.Add(new BackupTable("ServerProperties", true, true, new BackupTableVersionInformation("7.1.14222.1", false, "", false)));

            m_BackupTables.Add(new BackupTable("Queries", true, true, new BackupTableVersionInformation("7.2.14306.1", false, "", false)));
            m_BackupTables.Add(new BackupTable("EmailTemplates", true, true, new BackupTableVersionInformation("8.0.15354.1", false, "", false)));

            m_BackupTables.Add(new BackupTable("AuditTrail", true, true, new BackupTableVersionInformation("11.0.18100.3", true, "ID", true)));
            m_BackupTables.Add(new BackupTable("WebHooksLog", true, true, new BackupTableVersionInformation("11.0.18127.3", true, "ID", true)));

            m_BackupTables.Add(new BackupTable("WebHooksQueue", true, true, new BackupTableVersionInformation("11.0.18127.3", false, "", false)));
            m_BackupTables.Add(new BackupTable("CustomerOrganizations", true, true, new BackupTableVersionInformation("11.1.18279.1", true, "OrganizationID", true)));

            m_BackupTables.Add(new BackupTable("ComputerProperties", true, true, new BackupTableVersionInformation("16.0.22205.1", false, "", false)));
            m_BackupTables.Add(new BackupTable("News", true, true, new BackupTableVersionInformation("16.0.22205.1", false, "", false)));

            m_BackupTables.Add(new BackupTable("AnalyticsInstallsHistory", true, true, new BackupTableVersionInformation("17.1.23279.1", true, "ID", true)));
            m_BackupTables.Add(new BackupTable("LicenseSettingsTemplates", true, true, new BackupTableVersionInformation("18.0.24026.1", true, "TemplateID", true)));

            m_BackupTables.Add(new BackupTable("AspNetRoleClaims", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));
            m_BackupTables.Add(new BackupTable("AspNetRoles", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));

            m_BackupTables.Add(new BackupTable("AspNetUserClaims", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));
            m_BackupTables.Add(new BackupTable("AspNetUserLogins", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));

            m_BackupTables.Add(new BackupTable("AspNetUserRoles", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));
            m_BackupTables.Add(new BackupTable("AspNetUsers", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));

            m_BackupTables.Add(new BackupTable("AspNetUserTokens", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));
            m_BackupTables.Add(new BackupTable("AspNet_QlmProfile", true, true, new BackupTableVersionInformation("20.0.0.0", false, "", false)));

            // The legacy membership tables are only backed up for servers older than this version.
            legacyMembershipUntilVersion = "19.9.0.0";
            m_BackupTables.Add(new BackupTable("aspnet_Applications", true, true, new BackupTableVersionInformation("5.0.0.0", legacyMembershipUntilVersion, false, "", false)));

            m_BackupTables.Add(new BackupTable("aspnet_Membership", true, true, new BackupTableVersionInformation("5.0.0.0", legacyMembershipUntilVersion, false, "", false)));
            m_BackupTables.Add(new BackupTable("aspnet_Profile", true, true, new BackupTableVersionInformation("5.0.0.0", legacyMembershipUntilVersion, false, "", false)));

            m_BackupTables.Add(new BackupTable("aspnet_Roles", true, true, new BackupTableVersionInformation("5.0.0.0", legacyMembershipUntilVersion, false, "", false)));
            m_BackupTables.Add(new BackupTable("aspnet_SchemaVersions", true, true, new BackupTableVersionInformation("5.0.0.0", legacyMembershipUntilVersion, false, "", false)));

            m_BackupTables.Add(new BackupTable("aspnet_Users", true, true, new BackupTableVersionInformation("5.0.0.0", legacyMembershipUntilVersion, false, "", false)));
            m_BackupTables.Add(new BackupTable("aspnet_UsersInRoles", true, true, new BackupTableVersionInformation("5.0.0.0", legacyMembershipUntilVersion, false, "", false)));
        }

        // Only used for LOCAL backups
        private bool BackupTableData(WebServiceProfile wsp, BackupTable table, string backupFolder,
                                            int tableBackupTimeout, int batchSize, bool validApiVersion, Version serverVersion, out string retMsg)
        {
            // Fetches one table from the chosen site and writes it into backupFolder, returning
            // whether the fetch and the write worked. Any exception is logged and rethrown with a
            // timing message, so PerformBackup's per-table catch records it.
            bool ret = false;
            DateTime tBeg = DateTime.MinValue;
            DateTime tEnd = DateTime.MaxValue;
            retMsg = string.Empty;

            try
            {
                string textData = string.Empty;
                string response = string.Empty;

                QlmLicense Lic = new QlmDataConnection(wsp, m_ProxyData).GetLicenseObject(wsp);
                // Minutes to milliseconds, as in the restore methods.
                Lic.Timeout = tableBackupTimeout * 60 * 1000;

                // Indicate the start of backing up this table
                tBeg = DateTime.Now;

                // Same URL choice as CanBackupPerform, so the table is read from the site that was
                // pinged.
                if (AlwaysBackupPrimary)
                    Lic.DefaultWebServiceUrl = wsp.Url;
                else
                    Lic.DefaultWebServiceUrl = wsp.ActiveUrl;

                string webSvcId = wsp.Name;

                nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                       string.Format(ResourceStrings.GetMessage(259409), webSvcId, table.TableName, tBeg, validApiVersion),
                                                       5741, ResourceStrings.GetMessage(259961));

                string errorMessage = string.Empty;
                // Must run before CurrentBackupVersionInformation is read below, because it
                // selects the settings for this server version.
                table.SetBackupVersionInformation(serverVersion);

                // Tables that support it are retrieved in batches to avoid Web Service timeouts.
                if (table.CurrentBackupVersionInformation.PerformBackupInBatches & validApiVersion)
                {
                    // In the batch path, the data set is saved only if rows came back. When ds is
                    // null, the fetch result is returned without writing a file; when ds is set,
                    // the save result replaces the fetch result.
                    if (m_EnableBatchBackup)
                    {
                        DataSet ds = null;

                        if (!GetTableDataInBatches(Lic, table, batchSize, out ds, out errorMessage))
                        {
                            ret = false;
                            retMsg += errorMessage;

                            nsIsEvtLog.IsEventLog.WriteWarning(IsApp.m_evtLog,
                                                               errorMessage, 5743, ResourceStrings.GetMessage(259961));
                        }
                        else
                        {
                            ret = true;
                        }

                        tEnd = DateTime.Now;
                        TimeSpan batchElapsedTime = tEnd - tBeg;

                        nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                               string.Format(ResourceStrings.GetMessage(259987), webSvcId, table.TableName, tEnd, textData.Length, batchElapsedTime.TotalSeconds),
                                                               5742, ResourceStrings.GetMessage(259961));

                        if (ds != null)
                        {
                            if (m_SaveCompressed)
                            {
                                ret = SaveDataSetCompressed(table.TableName, ds, backupFolder);
                            }
                            else
                            {
                                ret = SaveDataSetAsXml(table.TableName, ds, backupFolder);
                            }
                        }

                        return ret;
                    }
                }

                // Single-request path, reached whenever the batch branch above did not return.
                byte[] compressedData = null;

                try
                {
                    // -1 asks for the whole table in one call. With m_SaveCompressed the bytes are
                    // kept as received; otherwise they are decoded to text here.
                    Lic.GetTableDataForBackup(string.Empty, table.TableName, string.Empty, -1, out compressedData, out response);

                    if (!m_SaveCompressed)
                    {
                        textData = DecompressTextWithManual(compressedData);
                    }
                }
                catch (Exception)
                {
                    // If the binary call throws, the text call fills textData instead, so the file
                    // below is written as text even when compression was requested.
                    Lic.GetCompressedDataSetEx(string.Empty, table.TableName, string.Empty, -1, ref textData, out response);
                }

                ILicenseInfo licenseInfo = new LicenseInfo();

                // The parsed response sets the fetch result, but the save below, when it runs,
                // overwrites ret with its own outcome.
                if (!Lic.ParseResults(response, ref licenseInfo, ref errorMessage))
                {
                    ret = false;
                    retMsg += licenseInfo.ErrorMessage;

                    nsIsEvtLog.IsEventLog.WriteWarning(IsApp.m_evtLog,
                                                       licenseInfo.ErrorMessage, 5744, ResourceStrings.GetMessage(259961));
                }
                else
                {
                    ret = true;
                }

                tEnd = DateTime.Now;
                TimeSpan elapsedTime = tEnd - tBeg;

                nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                       string.Format(ResourceStrings.GetMessage(259987), webSvcId, table.TableName, tEnd, textData.Length, elapsedTime.TotalSeconds),
                                                       5746, ResourceStrings.GetMessage(259961));

                // Text takes precedence over bytes: decoded or fallback text goes to SaveTextData,
                // otherwise the raw bytes go to SaveBinaryData, and with neither, nothing is
                // written.
                if (!string.IsNullOrEmpty(textData))
                {
                    ret = SaveTextData(table.TableName, textData, backupFolder);
                }
                else if (compressedData != null)
                {
                    ret = SaveBinaryData(table.TableName, compressedData, backupFolder);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown as a plain Exception carrying the formatted
                // message, so the caller sees the message but not the original exception type.
                tEnd = DateTime.Now;
                TimeSpan failedElapsedTime = tEnd - tBeg;

                string exMsg = string.Format(ResourceStrings.GetMessage(260081), table, failedElapsedTime.TotalSeconds, ex.ErrMsg());

                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                          exMsg, 5747, ResourceStrings.GetMessage(259961));

                throw new Exception(exMsg);
            }

            return ret;
        }

        /// <summary>
        /// Encodes the string as UTF-8 and gzips it. The GZipStream is closed before ToArray so its
        /// final block and trailer are flushed; MemoryStream.ToArray still works after the stream
        /// is closed.
        /// </summary>
        private byte[] CompressTextWithManual(string stringToCompress)
        {
            using (MemoryStream byteStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(stringToCompress)))
            using (MemoryStream compressedStream = new MemoryStream())
            {
                using (GZipStream gzipStream = new GZipStream(compressedStream, CompressionMode.Compress))
                {
                    CopyTo(byteStream, gzipStream);
                }

                return compressedStream.ToArray();
            }
        }

        /// <summary>
        /// Reverse of CompressTextWithManual: it gunzips the bytes and decodes the result as UTF-8.
        /// </summary>
        private string DecompressTextWithManual(byte[] base64StringToDecompress)
        {
            using (MemoryStream compressedStream = new MemoryStream(base64StringToDecompress))
            using (MemoryStream resultStream = new MemoryStream())
            {
                using (GZipStream gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress))
                {
                    CopyTo(gzipStream, resultStream);
                }
                return System.Text.Encoding.UTF8.GetString(resultStream.ToArray());
            }
        }

        /// <summary>
        /// Copies in 4096-byte chunks until Read returns 0, which marks the end of the stream.
        /// </summary>
        private void CopyTo(Stream source, Stream destination)
        {
            byte[] bytes = new byte[4096];
            int cnt;

            while ((cnt = source.Read(bytes, 0, bytes.Length)) != 0)
            {
                destination.Write(bytes, 0, cnt);
            }
        }

        /// <summary>
        /// Gzips one file into another, overwriting the target. The using order closes the
        /// GZipStream first, so its trailer is written before the target file closes.
        /// </summary>
        private void SaveCompressedBytesToFile(string sourceFilePath, string targetFilePath)
        {
            using (var sourceStream = File.Open(sourceFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (var targetStream = File.Open(targetFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            using (GZipStream gzipStream = new GZipStream(targetStream, CompressionMode.Compress))
            {
                CopyTo(sourceStream, gzipStream);
            }
        }

        /// <summary>
        /// Asks the server for one row of tableName using a resource-built clause around idColumn,
        /// and returns that row's idColumn value. Returns -1 when the call fails, the response does
        /// not parse, no row comes back, or the value cannot be converted; Convert.ToInt64 throws
        /// on DBNull, so a null id also gives -1.
        /// </summary>
        private long GetGreatestIdValue(QlmLicenseLib.QlmLicense lic, string tableName, string idColumn)
        {
            long greatestId = -1L;
            string sqlClause = string.Empty;

            try
            {
                // greatestId is still -1 here, so that is the number formatted into the clause.
                sqlClause = string.Format(ResourceStrings.GetMessage(233627), idColumn, greatestId);

                string dataText = string.Empty;
                string response;
                // A row limit of 1 is passed, and only the first row is read below.
                lic.GetCompressedDataSetEx(string.Empty, tableName, sqlClause, 1, ref dataText, out response);

                ILicenseInfo licenseInfo = new LicenseInfo();
                string message = string.Empty;

                nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                       string.Format(ResourceStrings.GetMessage(236824), response), 5765, ResourceStrings.GetMessage(237377));

                if (lic.ParseResults(response, ref licenseInfo, ref message))
                {
                    DataSet ds = QlmXmlUtils.LoadDataSetFromXml(dataText);

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        DataTable dt = ds.Tables[0];

                        if (dt != null && dt.Rows.Count > 0)
                        {
                            greatestId = Convert.ToInt64(ds.Tables[0].Rows[0][idColumn]);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMessage = string.Format(ResourceStrings.GetMessage(245522), sqlClause, ex.ErrMsg());

                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                 errorMessage, 5770, ResourceStrings.GetMessage(237377));
            }

            return greatestId;
        }

        /// <summary>
        /// Builds the query clause for the next batch. With a numeric key, the first request (endId
        /// 0) uses startId alone and later requests use endId and startId together. endId is reset
        /// to 0 through ref, so GetTableDataInBatches must set it again from the batch it gets
        /// back. Without a numeric key, the clause pages by LastOffset and batchSize instead.
        /// </summary>
        private string GetBackupTableDataSegment(BackupTable backupTable, long startId, int batchSize, ref long endId)
        {
            string sqlClause = string.Empty;

            if (backupTable.CurrentBackupVersionInformation.NumericalPrimaryKey)
            {
                if (endId == 0L)
                {
                    sqlClause = string.Format(ResourceStrings.GetMessage(284104), backupTable.CurrentBackupVersionInformation.TablePrimaryKey, startId);
                }
                else
                {
                    sqlClause = string.Format(ResourceStrings.GetMessage(286410), backupTable.CurrentBackupVersionInformation.TablePrimaryKey, endId, startId);
                    endId = 0L;
                }
            }
            else
            {
                sqlClause = string.Format(ResourceStrings.GetMessage(286433), backupTable.CurrentBackupVersionInformation.TablePrimaryKey, backupTable.LastOffset, batchSize);
            }

            return sqlClause;
        }

        /// <summary>
        /// Returns the key value from the batch's last row, or -1 when there is no table, no row,
        /// or batchSize is -1 (a whole-table request). The value is unboxed as int when its runtime
        /// type name matches a resource string and as long otherwise. Unboxing needs the exact
        /// type, so DBNull or any other type throws here and sets invalidId.
        /// </summary>
        private long GetHighestIdValue(BackupTable backupTable, DataSet ds, int batchSize, out bool invalidId)
        {
            long highestId;
            DataTable dt = null;
            invalidId = false;

            highestId = -1L;

            if (ds.Tables.Count > 0)
            {
                dt = ds.Tables[0];

                if (dt != null && dt.Rows.Count > 0 && batchSize != -1)
                {
                    int lastRow = ds.Tables[0].Rows.Count - 1;
                    object idValue = ds.Tables[0].Rows[lastRow][backupTable.CurrentBackupVersionInformation.TablePrimaryKey];

                    if (idValue != null)
                    {
                        try
                        {
                            if (idValue.GetType().Name == ResourceStrings.GetMessage(286506))
                            {
                                highestId = (int)idValue;
                            }
                            else
                            {
                                highestId = (long)idValue;
                            }
                        }
                        catch
                        {
                            invalidId = true;
                        }
                    }
                }
            }

            return highestId;
        }

        /// <summary>
        /// Pulls a table page by page and merges the pages into one DataSet. ret turns true once
        /// any response parses. tableData is set only after the loop completes with at least one
        /// page, so an exception leaves it null even after earlier pages were merged.
        /// </summary>
        private bool GetTableDataInBatches(QlmLicenseLib.QlmLicense lic, BackupTable backupTable, int batchSize, out DataSet tableData, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            tableData = null;
            DataSet mergedData = null;
            long endId = 0L;
            long startId = 0L;

            // Tables with an id column start from the value GetGreatestIdValue returns, which is
            // -1 when the lookup fails or finds no rows. Tables without one page from RowOffset,
            // which this method advances on the table object itself, so each run starts it again
            // at the first row.
            if (backupTable.CurrentBackupVersionInformation.NumericalPrimaryKey)
            {
                startId = GetGreatestIdValue(lic, backupTable.TableName, backupTable.CurrentBackupVersionInformation.TablePrimaryKey);
            }
            else
            {
                backupTable.LastOffset = 0L;
                startId = backupTable.LastOffset;
            }

            string sqlClause = string.Empty;
            int currentBatchSize = batchSize;
            bool invalidId = false;

            try
            {
                // Trace with a numeric key and batchSize 1000: the first pass asks with startId
                // alone. If that page's last key is 1000, endId becomes 1000 and the next pass
                // uses both values. Each pass clears endId while building the clause and sets it
                // again from its own last row, and an empty page breaks out of the loop.
                do
                {
                    sqlClause = GetBackupTableDataSegment(backupTable, startId, currentBatchSize, ref endId);

                    invalidId = false;
                    string textData = string.Empty;
                    byte[] compressedData = null;
                    string response;

                    // The current batch size travels with the request; after an invalid id it is
                    // -1, which asks for the whole table.
                    lic.GetTableDataForBackup(string.Empty, backupTable.TableName, sqlClause, currentBatchSize, out compressedData, out response);

                    if (compressedData != null)
                    {
                        textData = DecompressTextWithManual(compressedData);
                    }

                    ILicenseInfo licenseInfo = new LicenseInfo();

                    nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                           string.Format(ResourceStrings.GetMessage(286619), backupTable.TableName, response), 5775, ResourceStrings.GetMessage(286719));

                    if (lic.ParseResults(response, ref licenseInfo, ref errorMessage))
                    {
                        ret = true;

                        if (textData.Length > 0)
                        {
                            DataSet batchData = QlmXmlUtils.LoadDataSetFromXml(textData);

                            if (batchData != null)
                            {
                                DataTable dt = batchData.Tables[0];

                                if (dt == null || dt.Rows.Count <= 0)
                                {
                                    // An empty page means the table is exhausted; break leaves the
                                    // do-while without testing its condition.
                                    break;
                                }

                                if (backupTable.CurrentBackupVersionInformation.NumericalPrimaryKey)
                                {
                                    endId = GetHighestIdValue(backupTable, batchData, currentBatchSize, out invalidId);

                                    // Fallback when the key cannot be read: the next pass requests
                                    // everything with startId 0. GetHighestIdValue then returns -1
                                    // without reading a key, and the loop ends after storing that
                                    // one page. continue jumps to the while test, which passes
                                    // because invalidId is still true.
                                    if (invalidId)
                                    {
                                        // Retrieve the whole table in a single request.
                                        currentBatchSize = -1;
                                        mergedData = null;
                                        startId = 0L;
                                        endId = 0L;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // Paging by row count: a 500-row page moves LastOffset from 0
                                    // to 500, and endId carries that value so the loop keeps
                                    // going.
                                    backupTable.LastOffset = backupTable.LastOffset + batchData.Tables[0].Rows.Count;
                                    endId = backupTable.LastOffset;
                                }

                                // The first page becomes the merged set, and later pages are
                                // combined into it with DataSet.Merge.
                                if (mergedData == null)
                                {
                                    mergedData = batchData;
                                }
                                else
                                {
                                    mergedData.Merge(batchData);
                                }
                            }
                        }

                        nsIsEvtLog.IsEventLog.WriteInformation(IsApp.m_evtLog,
                                                               string.Format(ResourceStrings.GetMessage(285206), backupTable.TableName, textData.Length), 5780, ResourceStrings.GetMessage(286719));
                    }
                } while (endId > 0L || invalidId);

                if (mergedData != null)
                {
                    tableData = mergedData;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged: errorMessage keeps whatever the last parse left in
                // it, and ret keeps its last value.
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                 ex,
                                                 string.Format(ResourceStrings.GetMessage(285277), backupTable.TableName), 5785, ResourceStrings.GetMessage(286719));
            }

            return ret;
        }

        /// <summary>
        /// Returns false when writing the file fails; the error is logged.
        /// </summary>
        private bool SaveDataSetAsXml(string tableName, DataSet ds, string backupFolder)
        {
            // The target is backupFolder/tableName plus a resource extension. The folder is
            // created, or an old file of the same name deleted, before the try block, so errors in
            // those steps propagate to BackupTableData instead of returning false.
            string outFile = Path.Combine(backupFolder, tableName);
            outFile = outFile + ResourceStrings.GetMessage(285527);

            if (!Directory.Exists(backupFolder))
            {
                Directory.CreateDirectory(backupFolder);
            }
            else if (File.Exists(outFile))
            {
                File.Delete(outFile);
            }

            try
            {
                // Sanitizing changes string values in ds itself before writing. WriteSchema stores
                // the column types so the file can be read back with the same schema.
                SanitizeDataSet(ds, tableName);
                ds.WriteXml(outFile, XmlWriteMode.WriteSchema);
            }
            catch (Exception ex)
            {
                string message = string.Format(ResourceStrings.GetMessage(285581), outFile, tableName);

                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                 ex, message, 5805, ResourceStrings.GetMessage(279290));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when writing the file fails, so a failed save does not count as a
        /// successful table backup; the error is logged.
        /// </summary>
        private bool SaveDataSetCompressed(string tableName, DataSet ds, string backupFolder)
        {
            // Same target naming and folder or old-file handling as SaveDataSetAsXml, with a
            // different resource extension; these steps also sit outside the try block.
            string outFile = Path.Combine(backupFolder, tableName);
            outFile = outFile + ResourceStrings.GetMessage(292960);

            if (!Directory.Exists(backupFolder))
            {
                Directory.CreateDirectory(backupFolder);
            }
            else if (File.Exists(outFile))
            {
                File.Delete(outFile);
            }

            try
            {
                // A data set with no tables writes nothing and still returns true.
                if (ds.Tables.Count > 0)
                {
                    // Large tables are written to a temporary file first and compressed from there.
                    if (ds.Tables[0].Rows.Count > 100000)
                    {
                        // Only the first table's row count decides the branch: 100001 rows take
                        // the temporary-file route, and 100000 rows the in-memory one.
                        string tempFile = FileIO.Helpers.GetTempFileName(ResourceStrings.GetMessage(293075));

                        if (DataSetUtils.WriteDataSetToFile(ds, tempFile))
                        {
                            SaveCompressedBytesToFile(tempFile, outFile);
                            // The temporary file is deleted only after compression has finished
                            // without an exception.
                            File.Delete(tempFile);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        byte[] compressedData = CompressTextWithManual(DataSetUtils.SerializeDataSet(ds));
                        File.WriteAllBytes(outFile, compressedData);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = string.Format(ResourceStrings.GetMessage(293093), outFile, tableName);

                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                 ex, message, 5806, ResourceStrings.GetMessage(293547));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the text as UTF-8 without a byte-order mark. The writer opens in append mode, but
        /// any old file was deleted just before, so each backup starts a fresh file. Always returns
        /// true; I/O errors propagate to the caller.
        /// </summary>
        private bool SaveTextData(string tableName, string textData, string backupFolder)
        {
            string outFile = Path.Combine(backupFolder, tableName);
            outFile = outFile + ResourceStrings.GetMessage(293607);

            if (!Directory.Exists(backupFolder))
            {
                Directory.CreateDirectory(backupFolder);
            }
            else if (File.Exists(outFile))
            {
                File.Delete(outFile);
            }

            textData = SanitizeText(textData, tableName);

            using (StreamWriter writer = new StreamWriter(outFile, true, new UTF8Encoding(false)))
            {
                writer.Write(textData);
            }

            return true;
        }

        /// <summary>
        /// Writes the bytes as received from GetTableDataForBackup, with the same folder and
        /// old-file handling as the other Save methods; errors propagate to the caller.
        /// </summary>
        private bool SaveBinaryData(string tableName, byte[] data, string backupFolder)
        {
            string outFile = Path.Combine(backupFolder, tableName);
            outFile = outFile + ResourceStrings.GetMessage(293617);

            if (!Directory.Exists(backupFolder))
            {
                Directory.CreateDirectory(backupFolder);
            }
            else if (File.Exists(outFile))
            {
                File.Delete(outFile);
            }

            File.WriteAllBytes(outFile, data);

            return true;
        }

        /// <summary>
        /// Replaces, in place, each string cell that DataSetUtils.SanitizeString changes, across
        /// all tables, and logs one warning with the count. Errors are logged and swallowed, so the
        /// caller writes the data set with whatever had already been replaced.
        /// </summary>
        private void SanitizeDataSet(DataSet ds, string tableName)
        {
            if (ds == null || ds.Tables.Count == 0)
            {
                return;
            }

            try
            {
                int sanitizedCount = 0;

                foreach (DataTable dt in ds.Tables)
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        for (int col = 0; col < dt.Columns.Count; col++)
                        {
                            object value = row[col];

                            // DBNull and non-string cells are left untouched.
                            if (value != null && value != DBNull.Value && value is string)
                            {
                                string original = value.ToString();
                                string sanitized = SanitizeValue(original);

                                if (sanitized != original)
                                {
                                    row[col] = sanitized;
                                    sanitizedCount++;
                                }
                            }
                        }
                    }
                }

                if (sanitizedCount > 0)
                {
                    nsIsEvtLog.IsEventLog.WriteWarning(IsApp.m_evtLog,
                                                       string.Format(ResourceStrings.GetMessage(290785), sanitizedCount, tableName), 5808, ResourceStrings.GetMessage(288966));
                }
            }
            catch (Exception ex)
            {
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                 ex,
                                                 string.Format(ResourceStrings.GetMessage(289017), tableName), 5809, ResourceStrings.GetMessage(288966));
            }
        }

        /// <summary>
        /// Applies the same sanitizing to a whole text block. Null or empty text is returned as is,
        /// and on failure the original text is returned unchanged so the file is still written.
        /// </summary>
        private string SanitizeText(string text, string tableName)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            try
            {
                string sanitized = SanitizeValue(text);

                if (sanitized != text)
                {
                    nsIsEvtLog.IsEventLog.WriteWarning(IsApp.m_evtLog,
                                                       string.Format(ResourceStrings.GetMessage(289691), tableName), 5811, ResourceStrings.GetMessage(267326));
                }

                return sanitized;
            }
            catch (Exception ex)
            {
                nsIsEvtLog.IsEventLog.WriteError(IsApp.m_evtLog,
                                                 ex,
                                                 string.Format(ResourceStrings.GetMessage(267354), tableName), 5812, ResourceStrings.GetMessage(267326));
                return text;
            }
        }

        private string SanitizeValue(string value)
        {
            return DataSetUtils.SanitizeString(value);
        }

        /// <summary>
        /// Checks that the chosen site answers and works out the versions PerformBackup needs.
        /// serverVersion starts as this assembly's own version and keeps it when no server info can
        /// be parsed; apiVersion starts as null. The return value is the ping result.
        /// </summary>
        private bool CanBackupPerform(QlmServerUtils.WebServiceProfile wsp, out Version serverVersion, out Version apiVersion, out string errorMessage)
        {
            bool ret = false;
            serverVersion = Assembly.GetExecutingAssembly().GetName().Version;
            apiVersion = null;
            errorMessage = string.Empty;

            try
            {
                DateTime serverDateTime = DateTime.MinValue;

                QlmLicense Lic = new QlmDataConnection(wsp, m_ProxyData).GetLicenseObject(wsp);

                string url;

                if (AlwaysBackupPrimary)
                {
                    url = wsp.Url;
                }
                else
                {
                    url = wsp.ActiveUrl;
                }

                // An empty URL ends the check with a resource message before any network call is
                // made.
                if (string.IsNullOrEmpty(url))
                {
                    errorMessage = ResourceStrings.GetMessage(267400);
                    return false;
                }

                // Only the chosen URL is pinged, but GetServerInfo below always queries
                // wsp.ActiveUrl. The two can differ when AlwaysBackupPrimary is set.
                ret = Lic.Ping(url, out errorMessage, out serverDateTime);

                if (ret)
                {
                    // apiVersionText is not an out argument of the parse call, so it stays null
                    // and apiVersion becomes 100.0, which passes IsValidWsApiVersion's minimum.
                    string serverVersionText, serverInfo, dbVersion, dbProvider, apiVersionText = null, serverEdition;
                    DateTime serverStartTime, serverBuildTime;

                    if (QlmLicenseWebServiceExtensions.ParseGetServerInfoResponse(Lic.GetServerInfo(wsp.ActiveUrl), out dbVersion, out serverVersionText, out serverStartTime, out serverBuildTime,
                                               out serverInfo))
                    {
                        if (string.IsNullOrEmpty(serverVersionText))
                        {
                            // An empty version text is treated as 100.0, which is above every
                            // version string in the default table list.
                            serverVersion = new Version(100, 0);
                        }
                        else
                        {
                            serverVersion = new Version(serverVersionText);
                        }

                        if (string.IsNullOrEmpty(apiVersionText))
                        {
                            apiVersion = new Version(100, 0);
                        }
                        else
                        {
                            apiVersion = new Version(apiVersionText);
                        }
                    }
                    else if (QlmLicenseWebServiceExtensions.ParseServerInfoResponse(Lic.GetServerInfo(url), out serverVersionText, out serverStartTime, out serverBuildTime))
                    {
                        // Older response format: the single version it reports serves as both the
                        // server version and the API version.
                        serverVersion = new Version(serverVersionText);
                        apiVersion = serverVersion;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception message replaces any ping message, and ret keeps whatever the ping
                // set.
                errorMessage = ex.ErrMsg();
            }

            return ret;
        }
    }
}
