/*
 * Manages floating licenses kept in a shared OLE DB database, either a file database or a server.
 * The database holds one DbInfo row with the activation key, computer key, computer ID, stored
 * database path and version, plus one ActivationLog row per active node. A caller builds an
 * instance, usually through InitializeDb, which fixes the path, password and provider, upgrades
 * the schema and loads the stored key. The caller then calls ActivateFloatingLicense when the
 * application starts and ReleaseFloatingLicense when it closes. Activation counts log rows against
 * the licensed node count; when the limit is reached, it first deletes rows of nodes that timed
 * out or whose offline period ended. Every database call goes through a new OleDbConnection built
 * from the _dbPath, _dbPassword and DbProvider state shared by all methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using IsUtils;
using IsXml;
using QlmLicenseLib.qlmFloatingDataSetTableAdapters;

namespace QlmLicenseLib
{
    /// <summary>
    /// Floating node-lock implementation of <see cref="IQlmLicense"/>.
    /// </summary>
    /// <remarks>
    /// <para>This class uses a shared floating database to control access to an application.
    /// A node is identified by its node name.</para>
    /// <para>For example, say an application is licensed to 10 floating nodes. In this case, the 
    /// application will only run on 10 machines at the same time. If another machine tries to run the 
    /// same application, it will not be activated. Examine <see cref="ReleaseFloatingLicense"/> for more 
    /// information.</para>
    /// </remarks>
    [ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
    [Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseMgrDb : QlmFloatingBase
    {
        private const string BaseClassName = "QlmFloatingLicenseMgrDb";

        /// <summary>
        /// Expanded database path, set by InitializeDb and empty until then, so connections built
        /// earlier name no file. DbExists compares it, ignoring case, with the path stored in the
        /// DbInfo row.
        /// </summary>
        private string _dbPath = string.Empty;
        /// <summary>
        /// Database password held as a SecureString. GetNewOleDbConnection turns it back into plain
        /// text each time it builds a connection string.
        /// </summary>
        private SecureString _dbPassword = new SecureString();

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmFloatingLicenseMgrDb"/> class.
        /// </summary>
        public QlmFloatingLicenseMgrDb()
        {
            // The computer name and the node name both start as the machine name, so this machine
            // occupies one seat under its own name.
            computerName = System.Environment.MachineName;
            _nodeName = System.Environment.MachineName;
            // The validator is built from the license settings and accepts older versions of the
            // floating product code and version.
            licenseValidator = qlmGlobals.GetQlmLicenseObject(QlmLicenseSettings.GetQlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetFloatingProductCode(), GetFloatingProductVersion());
            SetNodeName();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmFloatingLicenseMgrDb"/> class.
        /// </summary>
        /// <param name="license">The <see cref="QlmLicense"/> object.</param>
        /// <param name="nodeName">Name of the node.</param>
        public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
        {
            // Here the node name can differ from the machine name. The machine name is still kept
            // in computerName for the messages shown on activation and release.
            licenseValidator = License_Utilities.GetQlmLicenseObject(license, false);
            computerName = System.Environment.MachineName;
            _nodeName = nodeName;
            SetNodeName();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmFloatingLicenseMgrDb"/> class.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="license">The license.</param>
        public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
        {
            // Unlike the previous constructor, this builds the validator so that older versions of
            // the floating product code and version are accepted.
            licenseValidator = qlmGlobals.GetQlmLicenseObject(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetFloatingProductCode(), GetFloatingProductVersion());
            computerName = System.Environment.MachineName;
            _nodeName = nodeName;
            SetNodeName();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmFloatingLicenseMgrDb"/> class.
        /// </summary>
        /// <param name="settingsFile">The settings file.</param>
        /// <param name="nodeName">Name of the node.</param>
        public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName)
        {
            // A fresh license is loaded and then overlaid with the settings file. Environment
            // variables in the settings path are expanded first.
            QlmLicense license = LicenseFileReader.GetQlmLicense(true);
            QlmLicenseSettings.LoadSettings(license, Environment.ExpandEnvironmentVariables(settingsFile));

            // A database password found in the settings is kept as a read-only SecureString. Any
            // failure while converting it is ignored, and the previous empty password stays.
            if ((!string.IsNullOrEmpty(qlmGlobals.GetDatabasePassword(license))))
            {
                try { _dbPassword = GetSecurePassword(qlmGlobals.GetDatabasePassword(license)); }
                catch { }
            }
            licenseValidator = License_Utilities.GetQlmLicenseObject(license, false);
            // No database path is set here, so InitializeDb must be called before any method that
            // reaches the database.
            _nodeName = nodeName;
            SetNodeName();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmFloatingLicenseMgrDb"/> class.
        /// </summary>
        /// <param name="dbPath">The db path.</param>
        /// <param name="dbPassword">The db password.</param>
        /// <param name="dbProvider">The db provider.</param>
        /// <param name="settingsFile">The settings file.</param>
        /// <param name="nodeName">Name of the node.</param>
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, string settingsFile, string nodeName)
        {
            QlmLicense license = LicenseFileReader.GetQlmLicense(true);
            QlmLicenseSettings.LoadSettings(license, Environment.ExpandEnvironmentVariables(settingsFile));
            // A password in the settings file replaces the dbPassword argument whenever it is
            // non-empty.
            if (!string.IsNullOrEmpty(qlmGlobals.GetDatabasePassword(license)))
            {
                dbPassword = qlmGlobals.GetDatabasePassword(license);
            }
            licenseValidator = License_Utilities.GetQlmLicenseObject(license, false);

            // DbProvider is assigned before InitializeDb because IsFileDatabase and
            // SetDbProviderForPath read it to classify the path.
            DbProvider = dbProvider;
            _nodeName = nodeName;
            // The boolean result and both out values are discarded. Because registerDb is false,
            // only a database that already has readable DbInfo data initializes successfully.
            InitializeDb(dbPath, dbPassword, false, out var licenseRegistered, out var errorMessage);
            SetNodeName();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QlmFloatingLicenseMgrDb"/> class.
        /// </summary>
        /// <param name="dbPath">The db path.</param>
        /// <param name="dbPassword">The db password.</param>
        /// <param name="dbProvider">The db provider.</param>
        /// <param name="license">The license.</param>
        /// <param name="nodeName">Name of the node.</param>
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName)
        {
            licenseValidator = License_Utilities.GetQlmLicenseObject(license, false);

            _nodeName = nodeName;
            DbProvider = dbProvider;
            // The license and password arguments are used exactly as given, and no settings file
            // is loaded.
            InitializeDb(dbPath, dbPassword, false, out var licenseRegistered, out var errorMessage);
            SetNodeName();
        }

        /// <summary>
        /// Sets the node name.
        /// </summary>
        private void SetNodeName()
        {
            // Every constructor calls this last. It resets computerName to the machine name,
            // leaving the node name as the only caller-supplied identity, and passes an empty
            // string to ServiceSetup.SetLicenseUserData1 for the validator's license.
            computerName = System.Environment.MachineName;
            ServiceSetup.SetLicenseUserData1(licenseValidator.License, string.Empty);
        }

        /// <summary>
        /// Gets the password as a read-only secure string in memory.
        /// </summary>
        /// <returns>SecureString.</returns>
        private SecureString GetSecurePassword(string plainText)
        {
            // A null password is rejected with ArgumentNullException. An empty string yields an
            // empty read-only SecureString.
            if (plainText == null)
            {
                throw new ArgumentNullException("plainText");
            }

            SecureString securePwd = new SecureString();

            for (int i = 0; i < plainText.Length; i++)
            {
                securePwd.AppendChar(plainText[i]);
            }

            // Making the string read-only stops later code from appending to or changing the
            // stored password.
            securePwd.MakeReadOnly();
            return securePwd;
        }

        /// <summary>
        /// Gets or sets the name of the node.
        /// </summary>
        public override string NodeName
        {
            get
            {
                // NodeName, GetFloatingNodeName and SetFloatingNodeName all share _nodeName.
                // IsOffline, SetOfflineModeEx and GetActivationLogForNode use it to find this
                // instance's log row.
                return _nodeName;
            }
            set
            {
                _nodeName = value;
            }
        }

        /// <summary>
        /// Gets the name of the floating node.
        /// </summary>
        /// <returns>The node name.</returns>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Sets the name of the floating node.
        /// </summary>
        /// <param name="nn">The node name.</param>
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        /// Sets the license object.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // The value is cast to QlmLicense, so passing any other IQlmLicense implementation
                // throws InvalidCastException.
                licenseValidator.License = (QlmLicense)value;
            }
        }

        /// <summary>
        /// Sets the settings file used to load the license.
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                // The validator is rebuilt from a fresh license overlaid with the settings file,
                // with its environment variables expanded. Keys already cached on this instance
                // are left as they are.
                QlmLicense license = LicenseFileReader.GetQlmLicense(true);
                QlmLicenseSettings.LoadSettings(license, Environment.ExpandEnvironmentVariables(value));
                licenseValidator = License_Utilities.GetQlmLicenseObject(license);
            }
        }

        /// <summary>
        /// Gets the type of the floating database.
        /// </summary>
        public override FloatingDbType DbType
        {
            get
            {
                // The provider is lowered and matched against a resource string. A match reports
                // an Access database, and anything else is treated as SQL.
                if (MessageWriter2.Matches(DbProvider.ToLower(), StringResources.GetString(11361)))
                {
                    return FloatingDbType.DbMsAccess;
                }
                return FloatingDbType.DbSql;
            }
        }

        /// <summary>
        /// Gets the activation key stored in the floating database.
        /// </summary>
        /// <returns>The activation key, or an empty string if it cannot be read.</returns>
        public override string GetActivationKey()
        {
            string dbPathInDb, dbDecryptedPathInDb, activationKeyInDb, computerKeyInDb, computerIDInDb, errorMessage;
            // This reads the DbInfo row directly rather than the cached activationKey field. A
            // read failure or a missing row gives an empty string.
            if (GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKeyInDb, out computerKeyInDb, out computerIDInDb, out errorMessage))
            {
                return activationKeyInDb;
            }
            return string.Empty;
        }


        #region Public Methods

        /// <summary>
        /// Will use an existing DB with the specified name and password.
        /// </summary>
        /// <param name="dbPath">The file path to the DB.</param>
        /// <param name="dbPassword">The password that protects the floating DB file.</param>
        /// <param name="registerDb">Register a floating license</param>
        /// <param name="licenseRegistered">True if a floating license was registered. False otherwise.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
        {
            // Out values are cleared first, so every exit returns defined values, including the
            // early return and the catch block. A null or empty path returns false with no error
            // message.
            licenseRegistered = false;
            errorMessage = string.Empty;
            if ((string.IsNullOrEmpty(dbPath)))
            {
                return false;
            }

            bool ret = false;
            try
            {
                string path = Environment.ExpandEnvironmentVariables(dbPath);
                // The existence and read-only checks apply only when IsFileDatabase classes the
                // path as a file database. Server connection targets skip them.
                if ((IsFileDatabase(path)))
                {
                    if ((!File.Exists(path)))
                    {
                        throw ExceptionFactory5.Create(string.Format(LOC.Instance.GetString("Failed to initialize DB. Expected database file does not exist: '{0}'"), path));
                    }
                    // A read-only file is refused up front, because activation, release and
                    // registration all write to it.
                    if ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        throw ExceptionFactory5.Create(string.Format(LOC.Instance.GetString("Failed to initialize DB. DB file is marked as read-only: '{0}'"), path));
                    }
                }
                // Path and password are stored before the provider probe. SetDbProviderForPath
                // connects through GetNewOleDbConnection, which reads these two fields.
                this._dbPath = path;
                _dbPassword = SecureStringEncoding.EncodeStringToSecureString(dbPassword);

                // This picks the OLE DB provider by trying connections. See SetDbProviderForPath
                // for the order in which providers are tried.
                SetDbProviderForPath(path);

                string errMsgInDb, existingDbPath, decryptedDbPath, activationKeyInDb, computerKeyInDb, computerIDInDb;
                int majorVersionInDb, minorVersionInDb;
                // Unreadable DbInfo data is fatal only when no registration is requested. When
                // registering, the code below writes the row instead.
                if (((!GetDbDataEx1(out existingDbPath, out decryptedDbPath, out activationKeyInDb, out computerKeyInDb, out computerIDInDb, out majorVersionInDb, out minorVersionInDb, out errMsgInDb))))
                {
                    if ((!registerDb))
                    {
                        throw ExceptionFactory5.Create(string.Format(LOC.Instance.GetString("The file {0} is not a valid {1} database"), dbPath, DbProvider));
                    }
                }
                else
                {
                    // An empty stored key means the database exists but holds no registered
                    // license. In that case the cached key fields keep their previous values.
                    licenseRegistered = (!string.IsNullOrEmpty(activationKeyInDb));
                    if ((licenseRegistered))
                    {
                        activationKey = activationKeyInDb;
                        computerKey = computerKeyInDb;
                        computerID = computerIDInDb;
                        majorVersion = majorVersionInDb;
                        minorVersion = minorVersionInDb;

                        // The stored key is checked against the validator for the stored major and
                        // minor versions. Any exception raised by these checks lands in the catch
                        // block below.
                        QlmGlobalsInternalUtils.CheckFloatingLicenseKey(licenseValidator, majorVersion);
                        QlmGlobalsInternalUtils.CheckMinorVersion(licenseValidator, minorVersion);
                    }
                }

                // This adds missing columns before any register or activation call reads them. Its
                // result is not checked, so schema problems only show in the diagnostic log.
                UpgradeDatabaseSchema();

                if ((registerDb))
                {
                    qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter();

                    DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());

                    int? dbInfoCount = qlmGlobalsFloatingUtils.GetDbInfoCount(dbInfoTableAdapter);

                    // With no DbInfo row, a blank one is inserted carrying the path and the
                    // product code and version. Otherwise, including when the count comes back
                    // null, the existing row is updated with the expanded path.
                    if ((dbInfoCount == 0))
                    {
                        ret = qlmGlobalsFloatingUtils.InsertDbInfoData(dbInfoTableAdapter, 0, "Licensed Version", DateTime.UtcNow, string.Empty, string.Empty, string.Empty, path, GetFloatingProductCode(), GetFloatingProductVersion()) > 0;
                    }
                    else
                    {
                        ret = qlmGlobalsFloatingUtils.UpdateDbInfoData(dbInfoTableAdapter, path) > 0;
                    }
                }
                else
                {
                    ret = true;
                }

                if ((ret))
                {
                    // Only after success are the computer ID and computer key derived for this
                    // instance.
                    QlmGlobalsInternalUtils.GetComputerIDAndComputerKey(this);
                }
            }
            catch (Exception ex)
            {
                // An exception from GetComputerIDAndComputerKey happens after ret has been set. In
                // that case the method returns true while errorMessage is non-empty.
                DiagnosticLog.Write(1, 5, "Unable in InitializeDB", ExceptionFormatter.GetMessage(ex));
                errorMessage = ExceptionFormatter.GetMessage(ex);
            }
            return ret;
        }

        /// <summary>
        /// Registers the floating license using the specified activation key.
        /// </summary>
        /// <param name="activationKey">The activation key.</param>
        /// <param name="computerKey">The computer key.</param>
        /// <param name="computerID">The computer ID.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            // Each call binds a new connection to a new adapter. No adapter or connection is
            // cached between calls.
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter();

            DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());

            qlmFloatingDataSet.DbInfoDataTable dbInfoData = qlmGlobalsFloatingUtils.GetDataByDbInfoDataTable(dbInfoTableAdapter);

            int ret = 0;
            // The first registration inserts the row with the current _dbPath. Later registrations
            // update the keys and product data through an overload that takes no path, so the
            // stored path is left unchanged.
            if ((dbInfoData.Rows.Count == 0))
            {
                ret = qlmGlobalsFloatingUtils.InsertDbInfoData(dbInfoTableAdapter, 0, "Licensed Version", DateTime.UtcNow, EmailNormalizer.Normalize(activationKey), EmailNormalizer.Normalize(computerKey), EmailNormalizer.Normalize(computerID), EmailNormalizer.Normalize(_dbPath), GetFloatingProductCode(), GetFloatingProductVersion());
            }
            else
            {
                ret = qlmGlobalsFloatingUtils.UpdateDbInfoData(dbInfoTableAdapter, EmailNormalizer.Normalize(activationKey), EmailNormalizer.Normalize(computerKey), EmailNormalizer.Normalize(computerID), GetFloatingProductCode(), GetFloatingProductVersion());
            }

            // Success means at least one row was affected. An update that matched no row returns
            // false.
            return ret > 0;
        }

        /// <summary>
        /// Unregisters the license.
        /// </summary>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool UnregisterLicense()
        {
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter();

            DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());

            qlmFloatingDataSet.DbInfoDataTable dbInfoData = qlmGlobalsFloatingUtils.GetDataByDbInfoDataTable(dbInfoTableAdapter);

            int ret = 0;
            // With no row present, an empty one with product code and version -1 is inserted, and
            // that still counts as success.
            if ((dbInfoData.Rows.Count == 0))
            {
                ret = qlmGlobalsFloatingUtils.InsertDbInfoData(dbInfoTableAdapter, 0, "Licensed Version", DateTime.UtcNow, string.Empty, string.Empty, string.Empty, string.Empty, -1, -1);
            }
            else
            {
                // Keys are blanked and versions set to -1. On success, the single-string overload
                // that InitializeDb calls with the path is called again here with an empty string.
                ret = qlmGlobalsFloatingUtils.UpdateDbInfoData(dbInfoTableAdapter, string.Empty, string.Empty, string.Empty, -1, -1);
                if ((ret > 0))
                {
                    qlmGlobalsFloatingUtils.UpdateDbInfoData(dbInfoTableAdapter, string.Empty);
                }
            }
            return ret > 0;
        }

        /// <summary>
        /// Activates the node identified by <paramref name="nodeName"/>. Call this method to
        /// initially activate the node.
        /// </summary>
        /// <param name="nodeName">Name of the node to activate.</param>
        /// <param name="message">The message.</param>
        /// <returns>
        /// The status of the activation. Refer to <see cref="QlmActivationStatus"/>.
        /// </returns>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            // runTime is taken once, in UTC, so the inserted row's two time columns and any
            // refresh share one value. GetStandbyCountEx later compares these times with UTC now.
            DateTime runTime = DateTime.UtcNow;

            message = string.Empty;
            QlmActivationStatus status = QlmActivationStatus.NoMoreLicenses;

            // Besides checking the stored path, DbExists refreshes the cached activation key,
            // computer key and computer ID before the license check below uses this instance.
            if (!DbExists(out message))
            {
                return QlmActivationStatus.DbNotFound;
            }

            int licensedNumberNodes;
            int licenseActivated;
            // The licensed seat count and the activated count come from this check. They are used
            // as read here, before any timed-out rows are removed.
            if ((!QlmGlobalsInternalUtils.IsLicenseValid(this, out licensedNumberNodes, out licenseActivated, out message)))
            {
                return QlmActivationStatus.InvalidLicense;
            }

            qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = GetActivationLogTableAdapter();

            qlmFloatingDataSet.ActivationLogDataTable activationLogData = qlmGlobalsFloatingUtils.GetActivationLogData(activationLogTableAdapter, nodeName);

            // An existing row for the node makes this a reactivation. No seat is consumed, and the
            // result is always AlreadyActivated.
            if ((activationLogData.Count > 0))
            {
                qlmFloatingDataSet.ActivationLogRow activationLogForNodeRow = (qlmFloatingDataSet.ActivationLogRow)activationLogData.Rows[0];
                if ((activationLogForNodeRow != null))
                {
                    NodeInfo ni = GetNodeInfo(activationLogForNodeRow);

                    int reason = 0;
                    string expiryMessage;
                    string offlineMessage = string.Empty;
                    // A node in offline mode keeps its row untouched until its offline period
                    // expires. Then offline mode is cleared on the instance and in the row, and
                    // the row time is refreshed. An online node just gets a refreshed time, which
                    // stops GetStandbyCountEx from counting it as timed out.
                    if ((ni.OfflineMode))
                    {
                        if ((QlmGlobalsInternalUtils.HasOfflineDurationExpired(this, ni.OfflineModeTime, ni.OfflineDuration, out reason, out expiryMessage)))
                        {
                            QlmGlobalsInternalUtils.SetOfflineModeEx(this, false, -1, out offlineMessage);
                            qlmGlobalsFloatingUtils.UpdateActivationLogData(activationLogTableAdapter, runTime, false, DateTime.MinValue, -1, nodeName);
                        }
                    }
                    else
                    {
                        qlmGlobalsFloatingUtils.UpdateActivationLogData(activationLogTableAdapter, runTime, false, DateTime.MinValue, -1, nodeName);
                    }
                }
                status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(LOC.Instance.GetString("Already activated (node registered) floating license for computer {0}"), computerName);
                return status;
            }

            // Timed-out rows are purged only when the seats look full. Example: 10 seats, 10 rows,
            // 2 timed out. GetStandbyCountEx deletes 2 rows and returns 2, and 10 - 2 = 8 < 10, so
            // the node is inserted. With none timed out it returns -1, 10 - (-1) = 11, and the
            // result is NoMoreLicenses.
            int nodeStandbyCount = 0;
            if ((licenseActivated >= licensedNumberNodes))
            {
                nodeStandbyCount = GetStandbyCountEx();
            }

            if (((licenseActivated - nodeStandbyCount) < licensedNumberNodes))
            {
                // The new row records both computerName and nodeName, uses runTime for both time
                // columns and starts online with DateTime.MinValue as offline time. An insert that
                // affects no row yields FailedToActivate.
                if ((qlmGlobalsFloatingUtils.InsertActivationLogData(activationLogTableAdapter, computerName, nodeName, runTime, runTime, 1, string.Empty, false, DateTime.MinValue) > 0))
                {
                    message = string.Format(qlmGlobalsFloatingUtils.GetActivatedMessage(), computerName);
                    status = QlmActivationStatus.Activated;
                    return status;
                }
                status = QlmActivationStatus.FailedToActivate;
                return status;
            }

            message = string.Format(LOC.Instance.GetString("The number of activated licenses has exceeded the limit of {0}"), licensedNumberNodes);

            status = QlmActivationStatus.NoMoreLicenses;
            return status;
        }

        /// <summary>
        /// Releases the floating license.
        /// The method will release a floating license for the specified node. Calls to this method should 
        /// be done when the application is unloading, i.e. closing. A node that is offline cannot release 
        /// its license.
        /// </summary>
        /// <param name="nodeName">Name of the node to release.</param>
        /// <param name="message">The message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool ret = false;

            message = string.Empty;

            bool wasOffline;
            string errorMsg;
            // An offline node keeps its seat. Release is refused before the database is touched,
            // returning false with the offline-release message.
            if ((IsOffline(out wasOffline, out errorMsg)))
            {
                message = qlmGlobalsFloatingUtils.GetOfflineReleaseMessage();
                return false;
            }

            try
            {
                // Deleting the node's row frees its seat. Zero deleted rows means the node was
                // already released or never activated; that returns false, but the message is not
                // an error.
                ret = (qlmGlobalsFloatingUtils.DeleteActivationLogData(GetActivationLogTableAdapter(), nodeName) > 0);

                if (ret)
                {
                    message = string.Format(LOC.Instance.GetString("Node '{0}' async successfully released floating license."), computerName);
                }
                else
                {
                    message = string.Format(LOC.Instance.GetString("Node '{0}' has already been released or was never activated. The number of nodes activated did not change."), computerName);
                }
            }
            catch (Exception err)
            {
                // Database errors become the message, and ret stays false.
                message = string.Format(LOC.Instance.GetString("Node '{0}' failed to release floating license due to error '{1}'"), computerName, ExceptionFormatter.GetMessage(err));
            }
            return ret;
        }

        /// <summary>
        /// Determines if the node is activated.
        /// </summary>
        /// <param name="nodeName">Name of the node.</param>
        /// <param name="message">The message.</param>
        /// <returns>
        /// The activation status of the node. Refer to <see cref="QlmActivationStatus"/>.
        /// </returns>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            QlmActivationStatus status = QlmActivationStatus.NotActivated;

            message = string.Empty;

            if (!DbExists(out message))
            {
                return QlmActivationStatus.DbNotFound;
            }

            // Only the presence of a row for the node is checked, not its offline state or age. A
            // database that fails DbExists returns DbNotFound before this point.
            if (qlmGlobalsFloatingUtils.GetActivationLogData(GetActivationLogTableAdapter(), nodeName).Count > 0)
            {
                status = QlmActivationStatus.AlreadyActivated;

                message = string.Format(LOC.Instance.GetString("Already activated (node registered) floating license for computer {0}"), nodeName);
            }
            else
            {
                message = string.Format(LOC.Instance.GetString("No floating licenses activated for computer {0}"), nodeName);
            }

            return status;

        }

        /// <summary>
        /// Gets the activated licenses.
        /// Call this methods to obtain an XML list of nodes that are activated.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <returns>A list of nodes activated.</returns>
        public override string GetActivatedLicenses(out string message)
        {
            message = string.Empty;
            string nodes = string.Empty;

            // An empty string is returned both when there are no rows and on error. Only the error
            // case sets message.
            try
            {
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter adapter = GetActivationLogTableAdapter();

                if ((adapter != null))
                {
                    qlmFloatingDataSet.ActivationLogDataTable dataTable = qlmGlobalsFloatingUtils.GetActivationLogData(adapter);

                    if (((dataTable) != null) && dataTable.Rows.Count > 0)
                    {
                        IsXmlArgument xmlArg = new IsXmlArgument();

                        xmlArg.AddElement("QIActivatedList");

                        // Each log row becomes one child element under the list element. Every
                        // AddElement call is matched by a RemoveLastChild call, with the outer one
                        // made after the loop.
                        foreach (qlmFloatingDataSet.ActivationLogRow row in dataTable.Rows)
                        {
                            xmlArg.AddElement(StringResources.GetString(10310));
                            xmlArg.AddAttribute(StringResources.GetString(10341), EmailNormalizer.Normalize(Convert.ToString(row[StringResources.GetString(10266)])));

                            // Times are formatted with a resource format string and the invariant
                            // culture, so the XML text does not vary with the machine's regional
                            // settings.
                            DateTime time = (DateTime)row[StringResources.GetString(10358)];
                            xmlArg.AddAttribute(StringResources.GetString(10358), time.ToString(StringResources.GetString(10259), CultureInfo.InvariantCulture));

                            // Null offline columns still produce their attributes. Mode and
                            // duration use resource defaults, and the time uses DateTime.MinValue,
                            // so every node element has the same attribute set.
                            if (!row.IsOfflineModeNull())
                            {
                                xmlArg.AddAttribute(StringResources.GetString(10302), Convert.ToString(row[StringResources.GetString(10302)]));
                            }
                            else
                            {
                                xmlArg.AddAttribute(StringResources.GetString(10302), StringResources.GetString(10294));
                            }

                            if (!row.IsOfflineModeTimeNull())
                            {
                                DateTime offlineModeTime = (DateTime)row[StringResources.GetString(9707)];
                                xmlArg.AddAttribute(StringResources.GetString(9707), offlineModeTime.ToString(StringResources.GetString(10259), CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                DateTime noOfflineModeTime = DateTime.MinValue;
                                xmlArg.AddAttribute(StringResources.GetString(9707), noOfflineModeTime.ToString(StringResources.GetString(10259), CultureInfo.InvariantCulture));
                            }

                            if (!row.IsOfflineDurationNull())
                            {
                                int offlineDuration = (int)row[StringResources.GetString(9628)];
                                xmlArg.AddAttribute(StringResources.GetString(9628), offlineDuration.ToString());
                            }
                            else
                            {
                                xmlArg.AddAttribute(StringResources.GetString(9628), StringResources.GetString(9644));
                            }

                            xmlArg.RemoveLastChild();
                        }
                        xmlArg.RemoveLastChild();

                        nodes = xmlArg.XmlText;
                    }
                }
                else
                {
                    message = string.Format(LOC.Instance.GetString("The file {0} is not a valid {1} database"), _dbPath, DbProvider);
                }
            }
            catch (Exception ex)
            {
                message = ExceptionFormatter.GetMessage(ex);
                DiagnosticLog.Write(4, 40, "Unable in GetActivatedLicenses", ExceptionFormatter.GetMessage(ex));
            }
            return nodes;
        }

        /// <summary>
        /// Determines whether the specified db file is valid.
        /// </summary>
        /// <param name="dbFile">The db file.</param>
        /// <returns>True if the db file is valid, false otherwise.</returns>
        public override bool IsDbFileValid(string dbFile)
        {
            // Only the extension is compared, ignoring case, and the file is not opened. For
            // example, "lic.MDB" and "x.db3" give true, while a name with no extension gives
            // false.
            return ((string.Compare(Path.GetExtension(dbFile), ".mdb", true) == 0) || (string.Compare(Path.GetExtension(dbFile), ".db3", true) == 0));
        }

        /// <summary>
        /// Determines whether this instance is offline.
        /// </summary>
        /// <param name="wasOffline">if set to <c>true</c> [was offline].</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if the application is offline, <c>false</c> otherwise</returns>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            NodeInfo ni = null;

            bool ret = false;
            errorMessage = string.Empty;
            wasOffline = false;
            try
            {
                // Two checks decide the result. First QlmGlobalsInternalUtils.IsNodeOffline is
                // asked about this instance; failing that, the node's own log row counts as
                // offline only while its offline period has not expired.
                if ((QlmGlobalsInternalUtils.IsNodeOffline(this, out wasOffline, out errorMessage)))
                {
                    ret = true;
                    return ret;
                }

                ni = GetActivationLogForNode();

                // A node with no row, an online row or an expired period counts as online. Any
                // exception is swallowed and also yields false.
                if ((ni != null))
                {
                    if ((ni.OfflineMode))
                    {
                        int reason;
                        ret = (!QlmGlobalsInternalUtils.HasOfflineDurationExpired(this, ni.OfflineModeTime, ni.OfflineDuration, out reason, out errorMessage));
                    }
                }
            }
            catch (Exception)
            {
            }

            return ret;

        }

        /// <summary>
        /// Sets the off-line status.
        /// Use this method to take an application off-line if it needs to be used on a device that needs to be used 
        /// away from the network. The method should be called after the application is initially activated.
        /// </summary>
        /// <param name="offline">Whether to take off-line or not.</param>
        /// <param name="errorMessage">The error message if method fails.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // The license's maximum offline duration is passed in, and the call goes to
            // QlmGlobalsInternalUtils rather than through SetOfflineModeEx.
            return QlmGlobalsInternalUtils.SetOfflineMode(this, offline, qlmGlobals.GetOfflineDuration(licenseValidator.License), out errorMessage);
        }

        /// <summary>
        /// Sets the offline mode.
        /// </summary>
        /// <param name="offline">if set to <c>true</c> [offline].</param>
        /// <param name="offlineDuration">Duration of the offline.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;
            try
            {
                // The requested duration is capped at the license maximum. For example, a request
                // of 100 against a maximum of 72 becomes 72. Smaller values are kept.
                if (offlineDuration > qlmGlobals.GetOfflineDuration(licenseValidator.License))
                {
                    offlineDuration = qlmGlobals.GetOfflineDuration(licenseValidator.License);
                }

                // The log row is updated only when the instance-level change succeeds. It receives
                // the flag, the current UTC time and the duration for _nodeName.
                if ((QlmGlobalsInternalUtils.SetOfflineModeEx(this, offline, offlineDuration, out errorMessage)))
                {
                    ret = (qlmGlobalsFloatingUtils.UpdateActivationLogData(
                                              GetActivationLogTableAdapter(),
                                              offline,
                                              DateTime.UtcNow,
                                              offlineDuration,
                                              _nodeName) > 0);
                }
            }
            catch (Exception ex)
            {
                // The exception text is appended to any message already set by the earlier call.
                errorMessage = errorMessage + ExceptionFormatter.GetMessage(ex);
            }
            return ret;
        }

        /// <summary>
        /// Gets the user data1.
        /// This method retrieves the defined user data setting in the DB.
        /// </summary>
        /// <param name="userData1">The user data1 setting.</param>
        /// <param name="errorMsg">The error message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = string.Empty;
            bool ret = false;

            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter();

                DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());

                qlmFloatingDataSet.DbInfoDataTable dbInfoData = qlmGlobalsFloatingUtils.GetDbInfoData(dbInfoTableAdapter);

                // Only the first DbInfo row is read. A row whose UserData1 is null returns false
                // with an empty error message, whereas a missing row sets one.
                if ((dbInfoData != null && dbInfoData.Rows.Count > 0))
                {
                    qlmFloatingDataSet.DbInfoRow dbInfoDataRow = (qlmFloatingDataSet.DbInfoRow)dbInfoData.Rows[0];
                    if ((!dbInfoDataRow.IsUserData1Null()))
                    {
                        // SetUserData1 stores the value encrypted, so it is decrypted here with
                        // this instance's settings.
                        userData1 = QlmGlobalsInternalUtils.DecryptText(this, dbInfoDataRow.UserData1);
                        ret = true;
                    }
                }
                else
                {
                    errorMsg = StringResources.GetString(10050);
                }
            }
            catch (Exception err)
            {
                errorMsg = ExceptionFormatter.GetMessage(err);
            }
            return ret;
        }

        /// <summary>
        /// Sets the user data1.
        /// <para>This method sets the user defined setting in the Db.</para>
        /// </summary>
        /// <param name="userData1">The user data1.</param>
        /// <param name="errorMsg">The error MSG.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool ret = false;
            try
            {

                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter();

                DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());

                // The value is encrypted before writing, and the same update stamps the current
                // UTC time. If no DbInfo row exists, nothing is affected and a resource error
                // message is returned.
                if ((qlmGlobalsFloatingUtils.UpdateDbInfoData(
                        dbInfoTableAdapter,
                        QlmGlobalsInternalUtils.EncryptText(this, userData1), DateTime.UtcNow) > 0))
                {
                    ret = true;
                }
                else
                {
                    errorMsg = StringResources.GetString(9741);
                }
            }
            catch (Exception err)
            {
                errorMsg = ExceptionFormatter.GetMessage(err);
            }
            return ret;
        }

        /// <summary>
        /// Gets the user data1.
        /// Retrieves the custom setting for the node. Set this setting at activation time per node.
        /// </summary>
        ///<param name="nodeName">The name of the node.</param>
        /// <param name="userData1">The length value.</param>
        /// <param name="errorMsg">The error message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = string.Empty;
            bool ret = false;

            try
            {
                // The adapter is built directly instead of through GetActivationLogTableAdapter,
                // which performs the same two steps.
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = qlmGlobalsFloatingUtils.GetActivationLogTableAdapter();

                ActivationLogConnectionBinder.SetConnection(activationLogTableAdapter, GetNewOleDbConnection());

                qlmFloatingDataSet.ActivationLogDataTable activationLogData = qlmGlobalsFloatingUtils.GetActivationLogData(activationLogTableAdapter, nodeName);

                // Null handling matches GetUserData1 but uses the node's ActivationLog row, so a
                // node that is not activated has no per-node data.
                if ((activationLogData != null && activationLogData.Rows.Count > 0))
                {
                    qlmFloatingDataSet.ActivationLogRow activationLogDataRow = (qlmFloatingDataSet.ActivationLogRow)activationLogData.Rows[0];
                    if ((!activationLogDataRow.IsData1Null()))
                    {
                        userData1 = QlmGlobalsInternalUtils.DecryptText(this, activationLogDataRow.Data1);
                        ret = true;
                    }
                }
                else
                {
                    errorMsg = StringResources.GetString(8550);
                }

            }
            catch (Exception err)
            {
                errorMsg = ExceptionFormatter.GetMessage(err);
            }
            return ret;
        }

        /// <summary>
        /// Sets the user data1.
        /// Sets the custom setting for the node. Use this method to set the custom setting at activation time per node.
        /// </summary>
        ///<param name="nodeName">The name of the node.</param>
        /// <param name="userData1">Value to set.</param>
        /// <param name="errorMsg">The error message.</param> 
        /// <returns>True if successful, false otherwise.</returns>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool ret = false;
            try
            {
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = qlmGlobalsFloatingUtils.GetActivationLogTableAdapter();

                ActivationLogConnectionBinder.SetConnection(activationLogTableAdapter, GetNewOleDbConnection());

                // This only updates existing rows. A node with no log row, because it was never
                // activated or was released, affects zero rows and fails with a resource message,
                // so set the value after ActivateFloatingLicense.
                if ((qlmGlobalsFloatingUtils.UpdateActivationLogData(
                                           activationLogTableAdapter,
                                           QlmGlobalsInternalUtils.EncryptText(this, userData1),
                                           nodeName
                                       ) > 0))
                {
                    ret = true;
                }
                else
                {
                    errorMsg = StringResources.GetString(8291);
                }
            }
            catch (Exception err)
            {
                errorMsg = ExceptionFormatter.GetMessage(err);
            }
            return ret;
        }

        /// <summary>
        /// Every call builds a new, unopened connection. The provider selects one of two
        /// connection-string formats, each filled with provider, path and decrypted password. The
        /// log entry receives only the provider and path.
        /// </summary>
        private OleDbConnection GetNewOleDbConnection()
        {
            OleDbConnection conn = new OleDbConnection();
            if ((MessageWriter2.Matches(DbProvider.ToLower(), StringResources.GetString(9213))))
            {
                conn.ConnectionString = string.Format(StringResources.GetString(9192), DbProvider, _dbPath, StringUtils.DecryptString(_dbPassword));
                DiagnosticLog.Write(4, 30, StringResources.GetString(9120), string.Format(StringResources.GetString(9032), DbProvider, _dbPath));
            }
            else
            {
                conn.ConnectionString = string.Format(StringResources.GetString(8961), DbProvider, _dbPath, StringUtils.DecryptString(_dbPassword));
                DiagnosticLog.Write(4, 35, StringResources.GetString(9120), string.Format(StringResources.GetString(9032), DbProvider, _dbPath));
            }
            return conn;
        }

        /// <summary>
        /// Gets the Db data.
        /// This method retrieves the database path, decrypted database path, activation key, computer key and computerId.
        /// </summary>
        /// <param name="_dbPathInDb">The database path.</param>
        /// <param name="_dbDecryptedPathInDb">The database decrypted path.</param>
        /// <param name="_activationKey">The activation key.</param>
        /// <param name="_computerKey">The computer key.</param>
        /// <param name="_computerID">The computer ID.</param>
        /// <param name="_errorMessage">The error message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out string _errorMessage)
        {
            // This delegates to GetDbDataEx1 and drops the two version values.
            return GetDbDataEx1(out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out int majorVersionInDb, out int minorVersionInDb, out _errorMessage);
        }

        /// <summary>
        /// Gets the DB data extended version
        /// </summary>
        /// <param name="_dbPathInDb">The database path.</param>
        /// <param name="_dbDecryptedPathInDb">The database decrypted path.</param>
        /// <param name="_activationKey">The activation key.</param>
        /// <param name="_computerKey">The computer key.</param>
        /// <param name="_computerID">The computer ID.</param>
        /// <param name="_majorVersion">The major version.</param>
        /// <param name="_minorVersion">The minor version.</param>
        /// <param name="_errorMessage">The error message.</param>
        /// <returns>True if successful, false otherwise.</returns>
        public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage)
        {
            qlmFloatingDataSet.DbInfoRow dbInfoRow = null;
            // Outputs default to empty strings and version -1. Callers see these defaults on
            // failure, on an empty table and when a version column is null.
            _majorVersion = -1;
            _minorVersion = -1;
            _dbPathInDb = string.Empty;
            _dbDecryptedPathInDb = string.Empty;
            _activationKey = string.Empty;
            _computerID = string.Empty;
            _errorMessage = string.Empty;
            _computerKey = string.Empty;
            bool ret = false;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter();

                DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());

                qlmFloatingDataSet.DbInfoDataTable dbInfoData = qlmGlobalsFloatingUtils.GetDataByDbInfoDataTable(dbInfoTableAdapter);

                // True is returned whenever at least one row exists, even if its key fields are
                // empty. An empty table returns false without an error message, while an exception
                // sets one.
                if ((dbInfoData.Count > 0))
                {
                    dbInfoRow = (qlmFloatingDataSet.DbInfoRow)dbInfoData.Rows[0];
                    if ((dbInfoRow != null))
                    {
                        _activationKey = EmailNormalizer.Normalize(Convert.ToString(dbInfoRow["ActivationKey"]));
                        _computerKey = EmailNormalizer.Normalize(Convert.ToString(dbInfoRow["ComputerKey"]));
                        _computerID = EmailNormalizer.Normalize(Convert.ToString(dbInfoRow["ComputerID"]));

                        if ((!dbInfoRow.IsMajorVersionNull()))
                        {
                            _majorVersion = (int)dbInfoRow["MajorVersion"];
                        }

                        if ((!dbInfoRow.IsMinorVersionNull()))
                        {
                            _minorVersion = (int)dbInfoRow["MinorVersion"];
                        }

                        _dbPathInDb = EmailNormalizer.Normalize(Convert.ToString(dbInfoRow["DBFilePath"]));
                        // The decrypted path is a plain copy of the stored path.
                        _dbDecryptedPathInDb = _dbPathInDb;
                    }
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 10, "GetDbDataEx1", ExceptionFormatter.GetMessage(ex));
                _errorMessage = ExceptionFormatter.GetMessage(ex);
            }
            return ret;
        }

        /// <summary>
        /// For a file database whose extension contains a resource string, one provider is tried
        /// first and kept if it connects. Otherwise a second provider is assigned and the result of
        /// testing it is returned, and it stays assigned even if it fails. Non-file paths get a
        /// third provider and return false.
        /// </summary>
        private bool SetDbProviderForPath(string path)
        {
            bool ret = false;

            if ((IsFileDatabase(path)))
            {
                if ((Path.GetExtension(path).ToLower().Contains(StringResources.GetString(24457))))
                {
                    DbProvider = StringResources.GetString(24384);
                    if ((CanConnect(DbProvider)))
                    {
                        return true;
                    }
                }

                DbProvider = StringResources.GetString(24429);
                if ((CanConnect(DbProvider)))
                {
                    ret = true;
                }
                return ret;
            }

            DbProvider = StringResources.GetString(24342);
            return ret;
        }

        /// <summary>
        /// This tests whichever provider is currently in DbProvider by reading DbInfo over a new
        /// connection, so the caller must assign DbProvider first.
        /// </summary>
        private bool CanConnect(string dbProvider)
        {
            bool ret = true;
            try
            {
                using (qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter())
                {
                    DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());
                    qlmGlobalsFloatingUtils.GetDataByDbInfoDataTable(dbInfoTableAdapter);
                }
            }
            catch (Exception ex)
            {
                // Only exceptions with this HResult count as a failed connection. Any other
                // exception still returns true.
                if ((ex.HResult == -2146233079))
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Succeeds only when a DbInfo row exists and its stored path equals _dbPath, ignoring
        /// case; for example, "C:\Data\F.mdb" matches "c:\data\f.mdb". An empty stored path, a
        /// different path and an empty table each set their own resource message. Reading the row
        /// refreshes the cached keys even when the path check fails.
        /// </summary>
        private bool DbExists(out string message)
        {
            qlmFloatingDataSet.DbInfoRow dbInfoDataRow = null;
            bool ret = false;
            message = string.Empty;

            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dbInfoTableAdapter = qlmGlobalsFloatingUtils.GetDbInfoTableAdapter();

                DbInfoConnectionBinder.SetConnection(dbInfoTableAdapter, GetNewOleDbConnection());

                qlmFloatingDataSet.DbInfoDataTable dbInfoData = qlmGlobalsFloatingUtils.GetDataByDbInfoDataTable(dbInfoTableAdapter);

                if ((dbInfoData.Count > 0))
                {
                    dbInfoDataRow = (qlmFloatingDataSet.DbInfoRow)dbInfoData.Rows[0];
                    if ((dbInfoDataRow != null))
                    {
                        activationKey = EmailNormalizer.Normalize(Convert.ToString(dbInfoDataRow["ActivationKey"]));
                        computerKey = EmailNormalizer.Normalize(Convert.ToString(dbInfoDataRow["ComputerKey"]));
                        computerID = EmailNormalizer.Normalize(Convert.ToString(dbInfoDataRow["ComputerID"]));

                        string dbPathInDb = EmailNormalizer.Normalize(Convert.ToString(dbInfoDataRow["DBFilePath"]));

                        if ((string.IsNullOrEmpty(dbPathInDb)))
                        {
                            message = StringResources.GetString(24072);
                        }
                        else if ((string.Compare(dbPathInDb, _dbPath, true) == 0))
                        {
                            ret = true;
                        }
                        else
                        {
                            message = StringResources.GetString(23000) + dbPathInDb;
                        }
                    }
                    else
                    {
                        message = StringResources.GetString(22916);
                    }
                }
                else
                {
                    message = StringResources.GetString(22954);
                }
            }
            catch (Exception ex)
            {
                message = ExceptionFormatter.GetMessage(ex);
            }

            return ret;
        }

        /// <summary>
        /// Only non-null columns are copied, so unset fields keep NodeInfo's defaults. A null row
        /// returns null, and an exception is swallowed, returning the partly filled object.
        /// </summary>
        private NodeInfo GetNodeInfo(qlmFloatingDataSet.ActivationLogRow row)
        {
            NodeInfo ni = null;
            if ((row != null))
            {
                try
                {
                    ni = new NodeInfo();
                    ni.NodeName = row.NodeName;

                    if ((!row.IsTimeNull()))
                    {
                        ni.Time = row.Time;
                    }
                    if ((!row.IsRegistrationTimeNull()))
                    {
                        ni.RegistrationTime = row.RegistrationTime;
                    }
                    if ((!row.IsOfflineModeNull()))
                    {
                        ni.OfflineMode = row.OfflineMode;
                    }
                    if ((!row.IsOfflineModeTimeNull()))
                    {
                        ni.OfflineModeTime = row.OfflineModeTime;
                    }
                    if ((!row.IsOfflineDurationNull()))
                    {
                        ni.OfflineDuration = row.OfflineDuration;
                    }
                }
                catch
                {
                }
            }
            return ni;
        }

        /// <summary>
        /// This looks up this instance's own _nodeName. It returns null when there is no row or on
        /// error, and IsOffline treats that as online.
        /// </summary>
        private NodeInfo GetActivationLogForNode()
        {
            qlmFloatingDataSet.ActivationLogRow row = null;
            NodeInfo ni = null;
            try
            {
                qlmFloatingDataSet.ActivationLogDataTable dataTable = qlmGlobalsFloatingUtils.GetActivationLogData(GetActivationLogTableAdapter(), _nodeName);

                if ((dataTable.Count > 0))
                {
                    row = (qlmFloatingDataSet.ActivationLogRow)dataTable.Rows[0];
                    ni = GetNodeInfo(row);
                }
            }
            catch (Exception)
            {
            }

            return ni;
        }

        /// <summary>
        /// Validates the license.
        /// </summary>
        /// <param name="totalNumLicenses">The total number of licenses.</param>
        /// <param name="numActiveLicenses">The number of active licenses.</param>
        /// <param name="errorMsg">The error message.</param>
        /// <returns>True if valid, false otherwise.</returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            bool ret = false;
            errorMsg = string.Empty;
            numActiveLicenses = 0;
            totalNumLicenses = 0;

            // This relies on the cached activationKey, which InitializeDb or DbExists fill. An
            // empty key fails before any validation happens.
            if (string.IsNullOrEmpty(activationKey))
            {
                errorMsg = qlmGlobalsFloatingUtils.CheckMessage();
                return false;
            }

            bool saveCodedKey = false;
            if ((licenseValidator.ValidateFloatingLicense(activationKey, computerKey, computerID, out saveCodedKey, out errorMsg)))
            {
                // Total seats come from the license, and active seats from the log row count.
                // Stale rows still count here until an activation purges them.
                totalNumLicenses = qlmGlobals.GetFloatingClientLicenseCount(licenseValidator.License);

                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = GetActivationLogTableAdapter();
                numActiveLicenses = (int)qlmGlobalsFloatingUtils.GetActivationCount(activationLogTableAdapter);

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Shared helper that returns a new ActivationLog adapter bound to a new connection on
        /// every call.
        /// </summary>
        private qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter GetActivationLogTableAdapter()
        {
            qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = qlmGlobalsFloatingUtils.GetActivationLogTableAdapter();

            ActivationLogConnectionBinder.SetConnection(activationLogTableAdapter, GetNewOleDbConnection());

            return activationLogTableAdapter;
        }

        private bool IsFileDatabase(string path)
        {
            // True when the lowered provider matches a resource string, or when the path is an
            // existing file whose lowered extension equals one of two resource strings. With an
            // empty path only the provider decides, which UpgradeDatabaseSchema relies on.
            bool isFileDatabase = MessageWriter2.Matches(DbProvider.ToLower(), StringResources.GetString(19327));

            if ((!isFileDatabase))
            {
                if ((!(string.IsNullOrEmpty(path))))
                {
                    if ((File.Exists(path)))
                    {
                        string extension = Path.GetExtension(path).ToLower();
                        if ((string.Equals(extension, StringResources.GetString(19227)) || string.Equals(extension, StringResources.GetString(19216))))
                        {
                            isFileDatabase = true;
                        }
                    }
                }
            }

            return isFileDatabase;
        }

        private bool IsCreationInProgress()
        {
            // This only compares the lowered provider against a resource string.
            return MessageWriter2.Matches(DbProvider.ToLower(), StringResources.GetString(19223));
        }

        private bool UpgradeDatabaseSchema()
        {
            bool ret = true;
            DbConnection connection = null;
            try
            {
                // The upgrade opens its own DbConnection from the same connection string that OLE
                // DB access uses, and sets the schema utilities' database type from
                // IsFileDatabase.
                connection = DbSchemaUtils.CreateConnection(GetNewOleDbConnection().ConnectionString);
                if ((connection != null))
                {
                    connection.Open();
                }

                if ((IsFileDatabase(string.Empty)))
                {
                    DbSchemaUtils.SetDatabaseType(StringResources.GetString(19240));
                }
                else
                {
                    DbSchemaUtils.SetDatabaseType(StringResources.GetString(19233));
                }

                string message = string.Empty;
                // Five columns across two tables are added if missing. Results are combined with
                // &=, which always evaluates its right side, so every column is still tried after
                // a failure, but one failure makes the result false.
                ret &= AddColumnIfMissing(StringResources.GetString(19189), StringResources.GetString(19119), StringResources.GetString(19111), StringResources.GetString(19029), true, connection, out message);
                ret &= AddColumnIfMissing(StringResources.GetString(19189), StringResources.GetString(19171), StringResources.GetString(19092), "", true, connection, out message);
                ret &= AddColumnIfMissing(StringResources.GetString(19189), StringResources.GetString(19130), StringResources.GetString(19114), "", true, connection, out message);
                ret &= AddColumnIfMissing(StringResources.GetString(19149), StringResources.GetString(19140), StringResources.GetString(19185), "", true, connection, out message);
                ret &= AddColumnIfMissing(StringResources.GetString(19149), StringResources.GetString(19085), StringResources.GetString(19185), "", true, connection, out message);
            }
            catch (Exception ex)
            {
                // Any exception is logged and gives false. The finally block closes the connection
                // either way.
                DiagnosticLog.Write(1, 10, StringResources.GetString(29926), ExceptionFormatter.GetMessage(ex));
                ret = false;
            }
            finally
            {
                if ((connection != null))
                {
                    connection.Close();
                }
            }
            return ret;
        }

        private bool AddColumnIfMissing(string tableName, string columnName, string columnType, string defaultValue, bool allowNull, DbConnection connection, out string message)
        {
            bool ret = false;
            message = string.Empty;
            // A column that already exists counts as success, with a message naming the table and
            // column. A missing column is added, and on failure the message is whatever
            // AddColumnWorker left in it.
            if ((!DbSchemaUtils.ColumnExists(connection, tableName, columnName, ref message)))
            {
                ret = AddColumnWorker.AddColumn(connection, tableName, columnName, columnType, defaultValue, string.Empty, allowNull, ref message);
                if ((ret))
                {
                    message = string.Format(StringResources.GetString(30599), tableName, columnName);
                }
            }
            else
            {
                message = string.Format(StringResources.GetString(30630), tableName, columnName);
                ret = true;
            }
            return ret;
        }

        private int GetStandbyCountEx()
        {
            int num = -1;

            // The instance's offline flag is saved and forced off for the scan, then restored in
            // finally even if the scan throws.
            bool offline = QlmGlobalsInternalUtils.GetOfflineMode(this);
            QlmGlobalsInternalUtils.SetOfflineMode(this, false);

            try
            {
                List<string> activationLogNodeNames = new List<string>();

                qlmFloatingDataSet.ActivationLogDataTable dataTable = qlmGlobalsFloatingUtils.GetActivationLogData(GetActivationLogTableAdapter());

                if ((dataTable.Count > 0))
                {
                    foreach (qlmFloatingDataSet.ActivationLogRow row in dataTable.Rows)
                    {
                        // Activation writes row times in UTC, so they are compared here with UTC
                        // now.
                        DateTime activationLogTime = row.Time;

                        TimeSpan activationLogElapsedTime = System.DateTime.Now.ToUniversalTime() - activationLogTime;

                        bool isTimedOut = false;

                        // A node-offline limit of -1 disables the inactivity test. Otherwise a row
                        // older than that many minutes is timed out; for example, a limit of 30
                        // with the last refresh 45 minutes ago gives 45 > 30.
                        if ((QlmGlobalsInternalUtils.GetNodeOffline(this) != -1))
                        {
                            if ((activationLogElapsedTime.TotalMinutes > QlmGlobalsInternalUtils.GetNodeOffline(this)))
                            {
                                activationLogNodeNames.Add(row.NodeName);
                                isTimedOut = true;
                            }
                        }

                        if ((!isTimedOut))
                        {
                            // Rows not caught above still expire in offline mode once
                            // OfflineDuration hours have passed. For example, a node offline for
                            // 24 hours with a duration of 24 is timed out.
                            if ((row.OfflineMode))
                            {
                                TimeSpan elapsedTimeOfflineMode = DateTime.UtcNow - row.OfflineModeTime;

                                if ((elapsedTimeOfflineMode.TotalHours >= row.OfflineDuration))
                                {
                                    activationLogNodeNames.Add(row.NodeName);
                                    isTimedOut = true;
                                }
                            }
                        }
                    }
                }

                // When nothing timed out, -1 is returned. Otherwise the count of timed-out names
                // is returned after their rows are deleted.
                if ((activationLogNodeNames.Count > 0))
                {
                    num = activationLogNodeNames.Count;
                    RemoveTimedoutNodes(activationLogNodeNames);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 20, StringResources.GetString(28058), ExceptionFormatter.GetMessage(ex));
                // Errors are rethrown after logging, so ActivateFloatingLicense fails with the
                // exception instead of returning a status.
                throw;
            }
            finally
            {
                QlmGlobalsInternalUtils.SetOfflineMode(this, offline);
            }

            return num;
        }

        private bool RemoveTimedoutNodes(List<string> activationLogNodeNames)
        {
            bool ret = false;
            try
            {
                // One adapter deletes each listed node's row in turn. A failing delete is logged
                // and rethrown, and rows deleted before it stay deleted.
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter activationLogTableAdapter = GetActivationLogTableAdapter();
                foreach (string activationLogNodeName in activationLogNodeNames)
                {
                    qlmGlobalsFloatingUtils.DeleteActivationLogData(activationLogTableAdapter, activationLogNodeName);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 25, StringResources.GetString(27885), ExceptionFormatter.GetMessage(ex));
                throw;
            }
            return ret;
        }
        #endregion
    }
}
