/*
 * Manages floating (concurrent) licenses whose state is kept in an OLE DB database: either an
 * Access file, or a SQL server reached through sqloledb. Constructors build a
 * QlmFloatingLicenseValidator from a license or a settings file. When a path is given, they also
 * call InitializeDb, which picks a provider, reads the DbInfo row for the registered key and
 * versions, adds any missing columns and can register the path. Activation, release, offline mode
 * and per-node user data then read and write ActivationLog rows keyed by node name. Each database
 * operation builds its connection through GetConnection from the shared dbPath, DbProvider and
 * dbPassword, so InitializeDb must run first.
 */
using ZallaTra;
using QlmLicenseLib;
using QlmLicenseLib.qlmFloatingDataSetTableAdapters;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM under a fixed ProgId and Guid, so COM callers that create the object by
    /// either identifier depend on both staying unchanged.
    /// </summary>
    [ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
    [Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
    [ComVisible(true)]
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmFloatingLicenseMgrDb : QlmFloatingBase
    {
        private string dbProvider = string.Empty;
        /// <summary>
        /// Password read by GetConnection. It starts empty, the settings-file constructor fills it
        /// from a saved FloatingDbPassword, and InitializeDb replaces it with the value it is
        /// given.
        /// </summary>
        private SecureString dbPassword = new SecureString();

        #region constructors
        /// <summary>
        /// Uses a fresh license object and a validator that allows older versions against
        /// GetMajorVersion and GetMinorVersion, with the machine name as node name. No database
        /// path is set, so InitializeDb must be called before any database operation.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb()
        {
            computerName = Environment.MachineName;
            _nodeName = Environment.MachineName;
            lv = new QlmFloatingLicenseValidator(new QlmLicense(true, false)
                    , QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
                    , GetMajorVersion()
                    , GetMinorVersion());

            FloatingBaseInit();
        }
        /// <summary>
        /// Uses the two-argument validator constructor. The overload below differs only in passing
        /// AllowOlderVersion and the current major and minor versions to the validator. No database
        /// is opened here.
        /// </summary>
        public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
        {
            lv = new QlmFloatingLicenseValidator(license, false);
            computerName = Environment.MachineName;
            _nodeName = nodeName;
            FloatingBaseInit();

        }
        /// <summary>
        /// Same as the previous overload except for the validator, which here is told to allow
        /// older versions against GetMajorVersion and GetMinorVersion. Only the parameter order
        /// tells the two overloads apart.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
        {
            lv = new QlmFloatingLicenseValidator(license
                        , QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
                        , GetMajorVersion()
                        , GetMinorVersion());

            computerName = Environment.MachineName;
            _nodeName = nodeName;
            FloatingBaseInit();

        }
        /// <summary>
        /// Loads license settings from a file path whose environment variables are expanded first,
        /// such as %ProgramData%. Any saved FloatingDbPassword is kept as a SecureString; if the
        /// conversion throws, the empty password stays. The database path is not set, so
        /// InitializeDb is still needed.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName)
        {
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            bool isSavedPassword = !string.IsNullOrEmpty(license.FloatingDbPassword);
            if (isSavedPassword)
            {
                try
                {
                    this.dbPassword = this.ToSecureString(license.FloatingDbPassword);
                }
                catch {  /* swallow */ }
            }

            lv = new QlmFloatingLicenseValidator(license, false);
            _nodeName = nodeName;
            FloatingBaseInit();

        }
        /// <summary>
        /// Loads settings and then initializes the database at dbPath. A saved FloatingDbPassword
        /// in the settings replaces the dbPassword argument before InitializeDb sees it. The
        /// outputs of InitializeDb are not inspected, so callers who need the error message can
        /// call InitializeDb again.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider
                , string settingsFile, string nodeName)
        {
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            bool isSavedPassword = !string.IsNullOrEmpty(license.FloatingDbPassword);
            if (isSavedPassword)
            {
                dbPassword = license.FloatingDbPassword;
            }

            lv = new QlmFloatingLicenseValidator(license, false);
            // DbProvider is set before InitializeDb because IsAccessDatabase reads it first;
            // SetDbProviderOleDb inside InitializeDb may then replace it.
            this.DbProvider = dbProvider;
            _nodeName = nodeName;
            if (OperatingSystem.IsWindows())
            {
                // InitializeDb carries the Windows platform attribute, so it is only reached on
                // Windows.
                this.InitializeDb(dbPath, dbPassword, false, out bool licenseRegistered, out string errorMessage);
             }
            FloatingBaseInit();

        }

        /// <summary>
        /// Like the settings-file overload, but it takes a ready license object and uses the
        /// dbPassword argument as given, with no lookup of a saved password.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider
                , QlmLicense license, string nodeName)
        {
            lv = new QlmFloatingLicenseValidator(license, false);
            _nodeName = nodeName;
            DbProvider = dbProvider;
            this.InitializeDb(dbPath, dbPassword, false, out bool licenseRegistered, out string errorMessage);
            FloatingBaseInit();

        }

        #endregion

        /// <summary>
        /// Runs last in every constructor, after lv is assigned, because it dereferences
        /// lv.QlmLicense; calling it earlier would throw NullReferenceException.
        /// </summary>
        private void FloatingBaseInit()
        {
            computerName = Environment.MachineName;
            lv.QlmLicense.CheckEnterpriseLicenseFromDebugger(string.Empty);
        }

        /// <summary>
        /// Copies each character into a new SecureString and seals it with MakeReadOnly. An empty
        /// string gives an empty read-only value. Null throws ArgumentNullException, which the
        /// settings-file constructor catches, keeping its empty password.
        /// </summary>
        private SecureString ToSecureString(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }
            var secure = new SecureString();
            string pw = password;
            foreach (var c in pw)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        #region properties

        /// <summary>
        /// Gets and sets the node name for a floating license node. 
        /// </summary>
        public override string NodeName
        {
            set
            {
                // _nodeName is the key for ActivationLog lookups in GetNodeInfo() and
                // SetOfflineModeEx, so changing it switches the row those calls read and write.
                // GetFloatingNodeName and SetFloatingNodeName use the same field.
                _nodeName = value;
            }
            get
            {
                return _nodeName;
            }
        }

        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // Casts to the concrete QlmLicense, so any other IQlmLicense implementation throws
                // InvalidCastException here.
                this.lv.QlmLicense = (QlmLicense)value;
            }
        }

        public override string SettingsFile
        {
            set
            {
                QlmLicense license = new QlmLicense(true);
                license.LoadSettings(Environment.ExpandEnvironmentVariables(value));
                // Replaces the whole validator with one built from the loaded settings through the
                // single-argument constructor. The database path, provider and password are left
                // as they were.
                lv = new QlmFloatingLicenseValidator(license);
            }
        }

        public override FloatingDbType DbType
        {
            get
            {
                // Any provider name containing "microsoft." after lowering, such as
                // Microsoft.ACE.OLEDB.16.0, counts as Access; every other name, including
                // sqloledb, counts as SQL.
                return DbProvider.ToLower().Contains("microsoft.") ?
                FloatingDbType.DbMsAccess : FloatingDbType.DbSql;
            }
        }

        /// <summary>
        /// Reads the key straight from the DbInfo row, not from the cached activationKey field. It
        /// returns empty on non-Windows, when the table has no row, when the stored key is empty,
        /// or on a read error.
        /// </summary>
        public override string GetActivationKey()
        {
            string dbPathInDb, dbDecryptedPathInDb, activationKey, computerKey, computerID, errorMessage;

            if (OperatingSystem.IsWindows())
            {
                if (GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out errorMessage))
                    return activationKey;
            }

            return string.Empty;
        }

        #endregion


        #region initialize
        /// <summary>
        /// Initialize the floating license database
        /// </summary>
        /// <param name="dbPath">Full path and name of the database</param>      
        [SupportedOSPlatform("windows")]
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb
                , out bool licenseRegistered, out string errorMessage)
        {
            // The steps run in a fixed order: check the file, store the path and password, choose
            // the provider (which needs both), read DbInfo, add missing columns, then register.
            // The result is false for an empty path, for any thrown error (logged and placed in
            // errorMessage), and for a registration write that changes no rows.
            bool ret = false;
            errorMessage = string.Empty;
            licenseRegistered = false;

            // A null or empty path returns false with errorMessage left empty and no state
            // changed.
            if (string.IsNullOrEmpty(dbPath))
                return false;
            else
            {
                try
                {
                    string fullpath = Environment.ExpandEnvironmentVariables(dbPath);

                    // Only Access files are checked for existence and for the read-only attribute,
                    // since activation writes rows into the file. Connection text for a SQL server
                    // skips these checks.
                    if (IsAccessDatabase(fullpath))
                    {
                        if (!File.Exists(fullpath))
                            throw new Exception(string.Format(Resources.Msg_DbFileNotFound, fullpath));

                        if ((File.GetAttributes(fullpath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            throw new Exception(string.Format(Resources.Msg_DbReadOnly, fullpath));
                    }


                    // Both fields must be set before SetDbProviderOleDb, because its
                    // TestConnection calls go through GetConnection, which reads dbPath and
                    // dbPassword.
                    this.dbPath = fullpath;
                    this.dbPassword = IsLangResource.StringToSecureString(dbPassword);

                    SetDbProviderOleDb(fullpath);

                    string activationKey, computerKey, computerID, dbPathInDb, dbDecryptedPathInDb;
                    int majorVersion, minorVersion;
                    // A missing DbInfo row or a read failure is fatal only when registerDb is
                    // false. When registering, the row is created further down.
                    if (!GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey
                            , out computerID, out majorVersion, out minorVersion, out errorMessage))
                    {
                        if (!registerDb)
                            throw new Exception(string.Format(Resources.Msg_DbNotRegister, dbPath, DbProvider));
                    }
                    else
                    {
                        // An empty stored key means the database exists but holds no license. In
                        // that case the cached key fields and validator versions keep their
                        // earlier values.
                        licenseRegistered = !string.IsNullOrEmpty(activationKey);
                        if (licenseRegistered)
                        {
                            this.activationKey = activationKey;
                            this.computerKey = computerKey;
                            this.computerID = computerID;
                            this.majorVersion = majorVersion; ;
                            this.minorVersion = minorVersion;
                            // After this the validator holds the versions recorded in DbInfo
                            // rather than the ones it was built with.
                            lv.MajorVersion = majorVersion;
                            lv.MinorVersion = minorVersion;
                        }
                    }

                    // Adds the offline and version columns if they are absent. The return value is
                    // not checked, so a schema update failure appears only in the log.
                    TryAlterDb();

                    if (registerDb)
                    {
                        qlmFloatingDataSetTableAdapters.DbInfoTableAdapter activationAdaptor = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter
                        {
                            Connection = GetConnection()
                        };
                        // An empty DbInfo table gets a new row with blank key fields, the full
                        // path and the current versions. Otherwise only DbPath is rewritten and
                        // any registered key is kept.
                        if (activationAdaptor.GetNumberOfRecords() == 0)
                        {
                            int i = activationAdaptor.DbRegisterLicense(0, "17.0", DateTime.UtcNow, "", "", "", fullpath
                                , GetMajorVersion(), GetMinorVersion());
                            ret = i > 0;
                        }
                        else
                        {
                            int i = activationAdaptor.DbUpdateDbPath(fullpath);
                            ret = i > 0;
                        }
                    }
                    else
                        ret = true;

                    // Only a successful initialization reaches StoreFloatingLicenseLocation.
                    if (ret)
                        StoreFloatingLicenseLocation();
                }
                catch (Exception e)
                {
                    QlmLicense.LogEvent(1, 5, nameof(QlmFloatingLicenseMgrDb), e.Message);
                    errorMessage = e.Message;
                }

                return ret;
            }
        }
        #endregion

        #region License Registration
        [SupportedOSPlatform("windows")]
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            // Writes the trimmed keys and current versions into the single DbInfo row, inserting
            // the row when the table is empty. The cached activationKey field is not updated here;
            // ValidateLicenseAndDbLocation reloads it on the next activation or query.
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter activationAdaptor = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter
            {
                Connection = GetConnection()
            };
            qlmFloatingDataSet.DbInfoDataTable dbInfo = activationAdaptor.GetData();
            int rowsAffected = 0;
            if (dbInfo.Rows.Count == 0)
            {
                rowsAffected = activationAdaptor.DbRegisterLicense(0, "17.0", DateTime.UtcNow, activationKey.Trim(), computerKey.Trim(), computerID.Trim(), dbPath.Trim()
                        , GetMajorVersion(), GetMinorVersion());
            }
            else
            {
                rowsAffected = activationAdaptor.DbUpdateLicense(activationKey.Trim(), computerKey.Trim(), computerID.Trim(), GetMajorVersion(), GetMinorVersion());
            }
            return rowsAffected > 0;
        }

        [SupportedOSPlatform("windows")]
        public override bool UnregisterLicense()
        {
            // Blanks the keys and stores -1 as both versions, the same -1 that GetDbDataEx1
            // reports for an absent version. An empty table gets such a blank row inserted.
            // Otherwise DbPath is cleared too, but only if the key update hit a row, so later
            // ValidateLicenseAndDbLocation calls report an uninitialized location.
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter activationAdaptor = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter
            {
                Connection = GetConnection()
            };
            qlmFloatingDataSet.DbInfoDataTable dbInfo = activationAdaptor.GetData();
            int rowsAffected = 0;
            if (dbInfo.Rows.Count == 0)
            {
                rowsAffected = activationAdaptor.DbRegisterLicense(0, "14.0", DateTime.UtcNow, string.Empty, string.Empty, string.Empty, string.Empty
                        , -1, -1);
            }
            else
            {
                rowsAffected = activationAdaptor.DbUpdateLicense(string.Empty, string.Empty, string.Empty, -1, -1);
                if (rowsAffected > 0)
                {
                    activationAdaptor.DbUpdateDbPath(string.Empty);
                }
            }
            return rowsAffected > 0;
        }

        #endregion

        #region Activation
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            // The checks run in order: platform, then the DbInfo location match, then license
            // validity with seat counts. The location check also reloads the cached keys that
            // ValidateLicense uses.
            DateTime now = DateTime.UtcNow;
            message = string.Empty;
            QlmActivationStatus status = QlmActivationStatus.NoMoreLicenses;

            if (!OperatingSystem.IsWindows())
                return QlmActivationStatus.DbNotFound;

            // Must come before ValidateLicense, because it loads activationKey, computerKey and
            // computerID from DbInfo; with no key loaded, ValidateLicense fails with the
            // not-registered message.
            if (!ValidateLicenseAndDbLocation(out message))
                return QlmActivationStatus.DbNotFound;

            if (!ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out message))
                return QlmActivationStatus.InvalidLicense;

            ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();
            // An existing row for nodeName counts as already activated. The row is refreshed
            // rather than a new one inserted, so repeated calls from one node do not add rows.
            qlmFloatingDataSet.ActivationLogDataTable activeSessions = adaptor.DbGetActivationByNodeName(nodeName);
            if (activeSessions.Count > 0)
            {
                qlmFloatingDataSet.ActivationLogRow row = (qlmFloatingDataSet.ActivationLogRow)activeSessions.Rows[0];
                if (row != null)
                {
                    NodeInfo nodeInfo = GetNodeInfo(row);

                    int rowsAffected = 0;
                    string offlineExpireErrorMessage;
                    // For an offline node, the row is reset only once its offline period has
                    // expired; local offline mode is then also cleared through the base class. A
                    // node still within its offline period keeps its row untouched. An online
                    // node's row is updated with the current UTC time, Offline false,
                    // DateTime.MinValue and -1.
                    if (nodeInfo.Offline)
                    {
                        int expired;
                        bool offlineExpired = HasOfflineExpired(nodeInfo.OfflineStartDate, nodeInfo.OfflineDuration, out expired, out offlineExpireErrorMessage);
                        if (offlineExpired)
                        {
                            string errorMessage;
                            base.SetOfflineModeEx(false, -1, out errorMessage);
                            // node offline mode has expired, so mark this node as online now.
                            rowsAffected = adaptor.DbUpdateSatus(now, false, DateTime.MinValue, -1, nodeName);
                        }
                    }
                    else
                        rowsAffected = adaptor.DbUpdateSatus(now, false, DateTime.MinValue, -1, nodeName);
                }
                // AlreadyActivated is returned whatever the row update above did.
                status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Resources.Msg_Already_Activated, computerName);
            }
            else
            {

                int offlineCount = 0;
                // Expired nodes are counted and released only when the seats look full. Example: 5
                // licenses, 5 rows, 1 expired gives a count of 1, and 5 - 1 = 4 < 5, so this node
                // gets a seat. With nothing expired the count is -1, and 5 - (-1) = 6 is not below
                // 5, so the limit message follows.
                if (numActiveLicenses >= totalNumLicenses)
                {
                    offlineCount = CountNumberInOffline();
                }
                if ((numActiveLicenses - offlineCount) < totalNumLicenses)
                {
                    // Inserts a row with the computer name, node name, the same UTC time for both
                    // dates, the value 1, an empty string, Offline false and DateTime.MinValue. If
                    // no row is written, the result is FailedToActivate.
                    int rowsAffected = adaptor.DbActivateNetworkLicense(computerName, nodeName, now
                    , now, 1, string.Empty, false, DateTime.MinValue);
                    if (rowsAffected > 0)
                    {
                        message = string.Format(Resources.Msg_Activated, computerName);
                        status = QlmActivationStatus.Activated;
                    }
                    else
                        status = QlmActivationStatus.FailedToActivate;
                }
                else
                {
                    message = string.Format(Resources.Msg_Limit_Reached, totalNumLicenses);
                    status = QlmActivationStatus.NoMoreLicenses;
                }
            }

            return status;
        }
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool ret = false;
            DateTime now = DateTime.UtcNow;
            message = string.Empty;
            if (!OperatingSystem.IsWindows())
                return false;
            bool isOffline;
            // IsOffline checks this instance's own _nodeName, whatever nodeName is passed. While
            // that node is offline, release is refused and the IsOffline message is replaced.
            if (IsOffline(out isOffline, out message))
            {
                message = Resources.Msg_Offline_Cannot_Release;
                return false;
            }

            try
            {
                ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();
                // Zero affected rows means no row matched nodeName; that is reported as already
                // released and returns false. Database exceptions become a formatted message, also
                // with false.
                int rowsAffected = adaptor.DbReleaseNetworkLicense(nodeName);
                ret = rowsAffected > 0;
                if (ret)
                    message = string.Format(Resources.Msg_Released, computerName);
                else
                    message = string.Format(Resources.Msg_Already_Released, computerName);
            }
            catch (Exception e)
            {
                message = string.Format(Resources.Msg_Released_Error, computerName, e.Message);
            }

            return ret;
        }

        #region Activation Queries
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            // After the location check, this looks only for a row with nodeName. License validity
            // and offline expiry are not consulted.
            QlmActivationStatus ret = QlmActivationStatus.NotActivated;
            message = string.Empty;
            if (!OperatingSystem.IsWindows())
                return QlmActivationStatus.DbNotFound;

            if (!ValidateLicenseAndDbLocation(out message))
                return QlmActivationStatus.DbNotFound;

            ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();
            qlmFloatingDataSet.ActivationLogDataTable activeSessions = adaptor.DbGetActivationByNodeName(nodeName);
            if (activeSessions.Count > 0)
            {
                ret = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Resources.Msg_Already_Activated, nodeName);
            }
            else
                message = string.Format(Resources.Msg_Node_Not_Found, nodeName);

            return ret;
        }

        public override string GetActivatedLicenses(out string message)
        {
            // Builds an XML fragment: a Nodes element with one Node element per ActivationLog row.
            // Null offline columns are written as False, DateTime.MinValue and -1, so every Node
            // has the same attributes. Dates use DATE_FORMAT with the invariant culture. The
            // result is empty when there are no rows or on any error.
            message = string.Empty;
            string response = string.Empty;
            if (!OperatingSystem.IsWindows())
                return string.Empty;
            try
            {
                ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();

                if (adaptor != null)
                {
                    qlmFloatingDataSet.ActivationLogDataTable activations = adaptor.DbGetAllActivations();
                    if (activations != null && activations.Rows.Count > 0)
                    {
                        IsXmlArgument xml = new IsXmlArgument();
                        xml.AddFullElement("Nodes");

                        foreach (qlmFloatingDataSet.ActivationLogRow act in activations.Rows)
                        {
                            xml.AddFullElement("Node");
                            xml.AddAttribute("Name", act["NodeName"].ToString().Trim());
                            // ActivationDate is cast directly, so a null date in any row throws.
                            // The whole result then stays empty and message holds the exception
                            // text.
                            var date = (DateTime)act["ActivationDate"];
                            xml.AddAttribute("ActivationDate", date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));

                            if (!act.IsOfflineNull())
                            {
                                xml.AddAttribute("Offline", act["Offline"].ToString());
                            }
                            else
                            {
                                xml.AddAttribute("Offline", false.ToString());
                            }
                            if (!act.IsOfflineStartDateNull())
                            {
                                var _date = (DateTime)act["OfflineStartDate"];
                                xml.AddAttribute("OfflineStartDate", _date.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                xml.AddAttribute("OfflineStartDate", DateTime.MinValue.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
                            }

                            if (!act.IsOfflineDurationNull())
                            {
                                var _offlineDuration = (int)act["OfflineDuration"];
                                xml.AddAttribute("OfflineDuration", _offlineDuration.ToString());
                            }
                            else
                            {
                                xml.AddAttribute("OfflineDuration", "-1");
                            }
                            xml.EndFullElement();
                        }
                        xml.EndFullElement();
                        response = xml.GetStringFragment();
                    }
                }
                else
                {
                    message = string.Format(Resources.Msg_DbNotRegister, dbPath, DbProvider);
                }
            }
            catch (Exception e)
            {
                message = e.Message;
                QlmLicense.LogEvent(4, 40, nameof(QlmFloatingLicenseMgrDb), e.Message);
            }
            return response;
        }

        public override bool IsDbFileValid(string dbFile)
        {
            // Checks only the extension, case-insensitively; the file need not exist. Example:
            // Lic.ACCDB passes, while lic.mdb.bak fails because its extension is .bak.
            bool ret = string.Compare(Path.GetExtension(dbFile), ".mdb", true) == 0
                    || string.Compare(Path.GetExtension(dbFile), ".accdb", true) == 0;
            return ret;
        }

        #endregion

        #region Offline
        /// <summary>
        /// Determines if this floating license node is currently offline
        /// </summary>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            // Local offline state from the base class takes precedence. Otherwise the node's
            // ActivationLog row decides, and an offline row counts only while its period has not
            // expired. Exceptions are swallowed and read as online, with wasOffline as the base
            // call left it.
            bool ret = false;

            errorMessage = string.Empty;
            wasOffline = false;
            try
            {
                bool offline = base.IsOffline(out wasOffline, out errorMessage);
                if (offline)
                {
                    ret = true;
                }
                else
                {
                    // GetNodeInfo() returns null when no row exists or the read fails, which
                    // leaves the result false.
                    NodeInfo nodeInfo = GetNodeInfo();
                    if (nodeInfo != null)
                    {
                        if (nodeInfo.Offline)
                        {
                            ret = !HasOfflineExpired(nodeInfo.OfflineStartDate, nodeInfo.OfflineDuration, out _, out errorMessage);
                        }
                    }
                }
            }
            catch (Exception)
            {
                /* Swallow errors */
            }
            return ret;
        }

        /// <summary>
        /// Sets the node into offline mode
        /// </summary>
        /// <param name="offline">if true node is in offline mode</param>
        /// <returns>returns true if successful, false otherwise.</returns>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Requests the full maximum offline duration that the license allows.
            bool ret = SetOfflineModeEx(offline, lv.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
            return ret;
        }
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;

            if (!OperatingSystem.IsWindows())
                return false;

            try
            {
                // Durations above the license maximum are capped. Example: with a maximum of 72, a
                // request for 100 is stored as 72; a request of 0 or -1 passes through unchanged.
                if (offlineDuration > lv.QlmLicense.FloatingLicenseMaxOfflineDuration)
                {
                    offlineDuration = lv.QlmLicense.FloatingLicenseMaxOfflineDuration;
                }

                // The ActivationLog row is written only after the base class accepts the change,
                // with the UTC time as start. If no row matches _nodeName the method returns
                // false, while the base-class change stays in effect.
                bool success = base.SetOfflineModeEx(offline, offlineDuration, out errorMessage);
                if (success)
                {
                    ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();
                    int rowsAffected = adaptor.SetOfflineMode(offline, DateTime.UtcNow, offlineDuration, _nodeName);
                    ret = rowsAffected > 0;
                }
            }
            catch (Exception e)
            {
                // Appending keeps any message from the base call ahead of the exception text.
                errorMessage += e.Message;
            }

            return ret;
        }
        #endregion

        #region UserData1
        [SupportedOSPlatform("windows")]
        public override bool GetUserData1(out string userData1, out string errorMsg)
        {
            // Returns the first DbInfo row's UserData1 after passing it through
            // EncryptForCommunication. A null column returns false with no message; an empty table
            // returns false with a message.
            userData1 = string.Empty;
            errorMsg = string.Empty;
            bool ret = false;
            try
            {
                DbInfoTableAdapter adaptor = new DbInfoTableAdapter
                {
                    Connection = GetConnection()
                };
                qlmFloatingDataSet.DbInfoDataTable data = adaptor.GetUserData1();
                if (data != null && data.Rows.Count > 0)
                {
                    qlmFloatingDataSet.DbInfoRow row = (qlmFloatingDataSet.DbInfoRow)data.Rows[0];
                    if (!row.IsUserData1Null())
                    {
                        userData1 = EncryptForCommunication(row.UserData1);
                        ret = true;
                    }
                }
                else
                    errorMsg = "No record found in DbInfo";
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
            }
            return ret;
        }

        [SupportedOSPlatform("windows")]
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            // The value is expected in communication form and is stored after
            // DecryptForCommunication, together with a UTC timestamp. Any exception, including one
            // from decryption, ends up in errorMsg.
            errorMsg = string.Empty;
            bool ret = false;
            try
            {
                DbInfoTableAdapter adaptor = new DbInfoTableAdapter
                {
                    Connection = GetConnection()
                };
                int rowsAffected = adaptor.SetUserData1(DecryptForCommunication(userData1), DateTime.UtcNow);
                if (rowsAffected > 0)
                {
                    ret = true;
                }
                else
                    errorMsg = "Failed to update UserData1";
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
            }
            return ret;
        }

        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            // Same contract as GetUserData1, but it reads the ActivationLog row for nodeName
            // instead of DbInfo.
            userData1 = string.Empty;
            errorMsg = string.Empty;
            bool ret = false;
            try
            {
                ActivationLogTableAdapter adaptor = new ActivationLogTableAdapter
                {
                    Connection = GetConnection()
                };
                qlmFloatingDataSet.ActivationLogDataTable data = adaptor.DbGetActivationByNodeName(nodeName);
                if (data != null && data.Rows.Count > 0)
                {
                    qlmFloatingDataSet.ActivationLogRow row = (qlmFloatingDataSet.ActivationLogRow)data.Rows[0];
                    if (!row.IsUserData1Null())
                    {
                        userData1 = EncryptForCommunication(row.UserData1);
                        ret = true;
                    }
                }
                else
                    errorMsg = "No record found in ActivationLog";
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
            }
            return ret;
        }

        [SupportedOSPlatform("windows")]
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
        {
            // Zero affected rows, meaning nodeName has no ActivationLog row, gives false with a
            // fixed message.
            errorMsg = string.Empty;
            bool ret = false;
            try
            {
                ActivationLogTableAdapter adaptor = new ActivationLogTableAdapter
                {
                    Connection = GetConnection()
                };
                int rowsAffected = adaptor.SetUserData1(DecryptForCommunication(userData1), nodeName);
                if (rowsAffected > 0)
                {
                    ret = true;
                }
                else
                    errorMsg = "Failed to update UserData1";
            }
            catch (Exception e)
            {
                errorMsg = e.Message;
            }
            return ret;
        }

        #endregion

        #endregion

        #region Connnections/Initialize/Validations
        [SupportedOSPlatform("windows")]
        private OleDbConnection GetConnection()
        {
            // Builds a new connection on each call without opening it, from DbProvider, dbPath and
            // the decoded password. For Access providers, dbPath is the file after Data Source and
            // the user is admin. Otherwise dbPath is inserted verbatim as connection-string text,
            // so it must itself carry the server and database settings.
            OleDbConnection cn = new OleDbConnection();
            if (DbProvider.ToLower().Contains("microsoft."))
            {
                cn.ConnectionString = string.Format("Provider={0};Data Source={1};User Id=admin;Password={2}"
                            , DbProvider, dbPath, IsLangResource.SecureStringToString(dbPassword));

                // The logged form masks the password.
                QlmLicense.LogEvent(4, 30, nameof(QlmFloatingLicenseMgrDb)
                        , string.Format("ConnectionString=Provider={0};{1};User Id=qlmfloating_user;Password=***;"
                                , DbProvider, dbPath));
            }
            else
            {
                cn.ConnectionString = string.Format("Provider={0};{1};User Id=qlmfloating_user;Password={2};"
                            , DbProvider, dbPath, IsLangResource.SecureStringToString(dbPassword));

                QlmLicense.LogEvent(4, 35, nameof(QlmFloatingLicenseMgrDb)
                        , string.Format("ConnectionString=Provider={0};{1};User Id=qlmfloating_user;Password=***;"
                                , DbProvider, dbPath));
            }
            return cn;
        }

        [SupportedOSPlatform("windows")]
        public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey
                , out string _computerID, out string _errorMessage)
        {
            // Delegates to GetDbDataEx1 and drops the two version outputs.
            int _majorVersion, _minorVersion;
            var ret = GetDbDataEx1(out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey
                  , out _computerID, out _majorVersion, out _minorVersion, out _errorMessage);
            return ret;
        }

        [SupportedOSPlatform("windows")]
        public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey
                , out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage)
        {
            // Every output starts as an empty string or -1, so each one is defined on every path.
            // The result is true whenever DbInfo has a row, even one with an empty key. It is
            // false for an empty table or a read error, which is logged. Both path outputs receive
            // the same trimmed DbPath.
            bool ret = false;
            _dbPathInDb = string.Empty;
            _dbDecryptedPathInDb = string.Empty;
            _activationKey = string.Empty;
            _computerKey = string.Empty;
            _computerID = string.Empty;
            _errorMessage = string.Empty;
            _majorVersion = -1;
            _minorVersion = -1;
            try
            {
                DbInfoTableAdapter activationAdaptor =
                  new DbInfoTableAdapter
                  {
                      Connection = GetConnection()
                  };
                qlmFloatingDataSet.DbInfoDataTable dbInfo = activationAdaptor.GetData();

                if (dbInfo.Count > 0)
                {
                    qlmFloatingDataSet.DbInfoRow row = (qlmFloatingDataSet.DbInfoRow)dbInfo.Rows[0];
                    if (row != null)
                    {
                        _activationKey = row["ActivationKey"].ToString().Trim();
                        _computerKey = row["ComputerKey"].ToString().Trim();
                        _computerID = row["ComputerID"].ToString().Trim();
                        if (!row.IsMajorVersionNull())
                        {
                            _majorVersion = (int)row["MajorVersion"];
                        }
                        if (!row.IsMinorVersionNull())
                        {
                            _minorVersion = (int)row["MinorVersion"];
                        }


                        _dbDecryptedPathInDb = _dbPathInDb = row["DbPath"].ToString().Trim();
                    }
                    ret = true;
                }
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent(1, 10, nameof(QlmFloatingLicenseMgrDb), e.Message);
                _errorMessage = e.Message;
            }
            return ret;
        }
        private bool SetDbProviderOleDb(string fullpath)
        {
            // Chooses the provider by trial. TestConnection reads DbProvider through
            // GetConnection, which is why DbProvider is assigned before every test. If the ACE
            // test fails too, DbProvider stays ACE and the result is false. Non-Access targets get
            // sqloledb untested, also with false.
            bool ret = false;

            if (!OperatingSystem.IsWindows())
                return false;

            if (IsAccessDatabase(fullpath))
            {
                string ext = Path.GetExtension(fullpath).ToLower();
                // Extensions starting with .md, such as .mdb, try the Jet 4.0 provider first and
                // keep it if its test query succeeds; anything else, including .accdb, goes
                // straight to ACE 16.0.
                if (ext.StartsWith(".md"))
                {
                    DbProvider = "Microsoft.Jet.OLEDB.4.0";
                    if (TestConnection(DbProvider))
                    {
                        return true;
                    }
                }
                DbProvider = "Microsoft.ACE.OLEDB.16.0";
                if (TestConnection(DbProvider))
                {
                    ret = true;
                }
            }
            else
            {
                DbProvider = "sqloledb";
            }

            return ret;
        }

        [SupportedOSPlatform("windows")]
        private bool TestConnection(string dbProvider)
        {
            // Runs a DbInfo query through GetConnection, so it tests whatever provider is
            // currently in DbProvider. Only an exception whose HRESULT equals the checked value
            // counts as failure; every other exception still returns true.
            bool ret = true;
            try
            {
                using (DbInfoTableAdapter adaptor = new DbInfoTableAdapter())
                {
                    adaptor.Connection = GetConnection();
                    var data = adaptor.GetData();
                }
            }
            catch (Exception ex)
            {
                int code = Marshal.GetHRForException(ex);
                if (code == unchecked((int)0x80131509))
                {
                    ret = false;
                }
            }
            return ret;
        }

        [SupportedOSPlatform("windows")]
        private bool ValidateLicenseAndDbLocation(out string errorMessage)
        {
            // Besides checking the location, this reloads the cached activationKey, computerKey
            // and computerID from DbInfo for ValidateLicense. The stored DbPath must equal dbPath,
            // ignoring case. A database reached under another path, such as a mapped drive instead
            // of a UNC path to the same file, fails, and the message names the expected path.
            bool ret = false;
            errorMessage = string.Empty;
            try
            {
                DbInfoTableAdapter activationAdaptor = new DbInfoTableAdapter
                {
                    Connection = GetConnection()
                };
                qlmFloatingDataSet.DbInfoDataTable dbInfo = activationAdaptor.GetData();
                if (dbInfo.Count > 0)
                {
                    qlmFloatingDataSet.DbInfoRow row = (qlmFloatingDataSet.DbInfoRow)dbInfo.Rows[0];
                    if (row != null)
                    {
                        activationKey = row["ActivationKey"].ToString().Trim();
                        computerKey = row["ComputerKey"].ToString().Trim();
                        computerID = row["ComputerID"].ToString().Trim();
                        string _path = row["DbPath"].ToString().Trim();
                        if (string.IsNullOrEmpty(_path))
                        {
                            errorMessage = "The database location has not been initialized.";
                        }
                        else
                        {
                            if (string.Compare(_path, dbPath, true) == 0)
                            {
                                ret = true;
                            }
                            else
                                errorMessage = "The database location does not match the registered location. The database path should be: " + _path;
                        }
                    }
                    else
                        errorMessage = "No license was found.";
                }
                else
                    errorMessage = "The license was not registered.";
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
            }
            return ret;
        }

        /// <summary>
        /// Get the Floating License Node Info Object
        /// </summary>
        private NodeInfo GetNodeInfo(qlmFloatingDataSet.ActivationLogRow row)
        {
            // Copies only non-null columns, so absent values keep NodeInfo's defaults. An error
            // partway returns the partly filled object instead of null.
            NodeInfo ret = null;
            if (row != null)
            {
                try
                {
                    ret = new NodeInfo();
                    ret.NodeName = row.NodeName;
                    if (!row.IsActivationDateNull())
                    {
                        ret.ActivationDate = row.ActivationDate;
                    }
                    if (!row.IsComputerNameNull())
                    {
                        ret.ComputerName = row.ComputerName;
                    }
                    if (!row.IsOfflineNull())
                    {
                        ret.Offline = row.Offline;
                    }
                    if (!row.IsOfflineStartDateNull())
                    {
                        ret.OfflineStartDate = row.OfflineStartDate;
                    }
                    if (!row.IsOfflineDurationNull())
                    {
                        ret.OfflineDuration = row.OfflineDuration;
                    }
                }
                catch { }
            }

            return ret;
        }

        private NodeInfo GetNodeInfo()
        {
            // Looks up this instance's _nodeName. It returns null on non-Windows, when no row
            // exists, or on any error.
            NodeInfo ret = null;
            if (!OperatingSystem.IsWindows())
                return null;

            try
            {
                ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();
                qlmFloatingDataSet.ActivationLogDataTable activeSessions = adaptor.DbGetActivationByNodeName(_nodeName);
                if (activeSessions.Count > 0)
                {
                    qlmFloatingDataSet.ActivationLogRow row = (qlmFloatingDataSet.ActivationLogRow)activeSessions.Rows[0];
                    ret = GetNodeInfo(row);
                }
            }
            catch (Exception) { }

            return ret;
        }

        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            // Requires a cached activationKey, normally loaded by InitializeDb or
            // ValidateLicenseAndDbLocation. An empty key fails with the not-registered message
            // before the validator runs.
            bool ret = false;
            errorMsg = string.Empty;
            numActiveLicenses = 0;
            totalNumLicenses = 0;

            if (!OperatingSystem.IsWindows())
            {
                errorMsg = Resources.Msg_DbLicenseNotRegister;
                return false;
            }

            if (string.IsNullOrEmpty(activationKey))
            {
                errorMsg = Resources.Msg_DbLicenseNotRegister;
                return false;
            }

            bool isComputerKeyValid = false;
            // On success, total seats come from the license's NumberOfLicenses and active seats
            // from DbGetActivationCount; ActivateFloatingLicense compares the two.
            if (lv.ValidateLicense(activationKey, computerKey, computerID, ref isComputerKeyValid, ref errorMsg))
            {
                totalNumLicenses = lv.QlmLicense.NumberOfLicenses;
                ActivationLogTableAdapter activationAdaptor = GetActivationLogTableAdapter();
                numActiveLicenses = (int)activationAdaptor.DbGetActivationCount();
                ret = true;
            }
            return ret;
        }

        [SupportedOSPlatform("windows")]
        private ActivationLogTableAdapter GetActivationLogTableAdapter()
        {
            // Each call creates a new adapter with its own unopened connection, so no adapter or
            // connection is shared between calls.
            ActivationLogTableAdapter dataAdptr = new ActivationLogTableAdapter
            {
                Connection = GetConnection()
            };

            return dataAdptr;
        }
        private bool IsAccessDatabase(string fullpath)
        {
            // The provider decides first. Only when it is not an Access provider does an existing
            // .mdb or .accdb file at fullpath count. TryAlterDb passes an empty path, so there the
            // answer rests on DbProvider alone.
            bool ret = DbProvider.ToLower().Contains("microsoft.");

            if (!ret && !string.IsNullOrEmpty(fullpath) && File.Exists(fullpath))
            {
                string ext = Path.GetExtension(fullpath).ToLower();
                if (ext == ".mdb" || ext == ".accdb")
                {
                    ret = true;
                }
            }
            return ret;
        }
        private bool IsSql()
        {
            bool ret = DbProvider.ToLower().Contains("sqloledb");
            return ret;
        }
        [SupportedOSPlatform("windows")]
        private bool TryAlterDb()
        {
            // Adds the three offline columns to ActivationLog and the two version columns to
            // DbInfo when they are missing. It opens its own connection through ZallaTraFactory
            // and picks msaccess or sql syntax from DbProvider. Because each result is combined
            // with &=, every AddColumn call still runs after a failure, and the result is false if
            // any failed. The connection is closed in finally.
            bool ret = true;
            System.Data.Common.DbConnection connection = null;
            try
            {
                string action;
                var cnString = GetConnection();
                connection = ZallaTraFactory.CreateConnection(cnString.ConnectionString);
                if (connection != null)
                {
                    connection.Open();
                }

                if (IsAccessDatabase(string.Empty))
                {
                    ZallaTraFactory.InitializeSyntax("msaccess");
                }
                else
                {
                    ZallaTraFactory.InitializeSyntax("sql");
                }
                action = string.Empty;
                ret &= AddColumn("ActivationLog", "Offline", "bit", "0", true, connection, out action);
                ret &= AddColumn("ActivationLog", "OfflineStartDate", "DATETIME", "", true, connection, out action);
                ret &= AddColumn("ActivationLog", "OfflineDuration", "long", "", true, connection, out action);
                ret &= AddColumn("DbInfo", "MajorVersion", "int", "", true, connection, out action);
                ret &= AddColumn("DbInfo", "MinorVersion", "int", "", true, connection, out action);
            }
            catch (Exception e)
            {
                QlmLicense.LogEvent(1, 10, nameof(QlmFloatingLicenseMgrDb), e.Message);
                ret = false;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }
            return ret;
        }
        private bool AddColumn(string tableName, string colName, string colType, string defaultValue, bool allowNulls
            , System.Data.Common.DbConnection cn, out string action)
        {
            // An existing column counts as success with an up-to-date message, so repeating this
            // on every InitializeDb changes nothing. A newly added column replaces the factory's
            // action text with an Added message; on failure the factory's text is kept.
            bool ret = false;
            action = string.Empty;
            if (!IsDbUtils.ColumnExists(cn, tableName, colName, ref action))
            {
                ret = ZallaTraFactory.AddColumn(cn, tableName, colName, colType, defaultValue, string.Empty, allowNulls, out action);
                if (ret)
                {
                    action = string.Format("{0} table: Added {1} field", tableName, colName);
                }
            }
            else
            {
                action = string.Format("{0} table: {1} field up-to-date.", tableName, colName);
                ret = true;
            }
            return ret;
        }

        private int CountNumberInOffline()
        {
            // Finds rows that no longer hold a seat and releases them. It returns the number
            // released, -1 when none expired, or 0 on non-Windows. A row expires when
            // RemoveNodeTimeout is not -1 and more minutes than that have passed since
            // ActivationDate; for example, a timeout of 60 expires a node activated 90 minutes
            // ago.
            int ret = -1;
            if (!OperatingSystem.IsWindows())
                return 0;

            // prevent automatic registration while counting
            bool enableAutomaticRegistration = this.EnableAutomaticRegistration;
            EnableAutomaticRegistration = false;

            try
            {

                List<string> expired = new List<string>();
                ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();

                qlmFloatingDataSet.ActivationLogDataTable rows = adaptor.DbGetAllActivations();
                if (rows.Count > 0)
                {
                    foreach (qlmFloatingDataSet.ActivationLogRow row in rows.Rows)
                    {
                        DateTime ActivationDate = row.ActivationDate;
                        TimeSpan ts = DateTime.Now - ActivationDate;
                        bool expire = false;
                        if (RemoveNodeTimeout != -1)
                        {
                            if (ts.TotalMinutes > RemoveNodeTimeout)
                            {
                                expired.Add(row.NodeName);
                                expire = true;
                            }
                        }

                        // A row already expired by the timeout is skipped here, so no node is
                        // listed twice.
                        if (!expire && !row.IsOfflineNull() && row.Offline)
                        {
                            TimeSpan ts2 = DateTime.UtcNow - row.OfflineStartDate;
                            // The test is inclusive. Example: offline from 10:00 UTC with duration
                            // 24 expires from 10:00 UTC on the next day.
                            if (ts2.TotalHours >= row.OfflineDuration)
                            {
                                expired.Add(row.NodeName);
                                expire = true;
                            }
                        }
                    }
                }

                if (expired.Count > 0)
                {
                    ret = expired.Count;
                    ExpireNodes(expired);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(1, 20, nameof(QlmFloatingLicenseMgrDb), ex.Message);
                // Errors are logged and rethrown, and ActivateFloatingLicense has no catch, so
                // they reach its caller.
                throw;
            }
            finally
            {
                // Restores the flag saved before counting, both on success and when an error is
                // rethrown.
                EnableAutomaticRegistration = enableAutomaticRegistration;
            }

            return ret;
        }

        private bool ExpireNodes(List<string> nodes)
        {
            // Releases each listed node's ActivationLog row through one adapter. The return value
            // stays false; CountNumberInOffline relies on its list count instead.
            bool ret = false;
            if (!OperatingSystem.IsWindows())
                return false;
            try
            {
                ActivationLogTableAdapter adaptor = GetActivationLogTableAdapter();
                foreach (string s in nodes)
                {
                    adaptor.DbReleaseNetworkLicense(s);
                }
            }
            catch (Exception e)
            {
                // A failure stops at the failing node, leaving the earlier nodes released, and is
                // logged and rethrown.
                QlmLicense.LogEvent(1, 25, nameof(QlmFloatingLicenseMgrDb), e.Message);
                throw;
            }
            return ret;
        }
        #endregion
    }
}
