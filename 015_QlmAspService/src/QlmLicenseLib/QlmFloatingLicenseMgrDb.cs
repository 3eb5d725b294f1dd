/*
 * Manages floating licenses kept in an OLE DB database, either an Access file or a provider-backed
 * store. The DbInfo table holds the single registration record: activation key, computer key,
 * computer id, database path, version numbers and user data. The ActivationLog table holds one row
 * per activated node, with login time and offline-mode state. A caller constructs the manager,
 * then calls InitializeDb, which stores the path and password, loads the registration into the
 * shared base-class fields and adds any missing schema columns. Validation, activation, release
 * and offline calls then read and write the log, and most of them return early while dbInitialized
 * is false. Each call builds a fresh table adapter and connects it through SetupDbConnection or
 * SetupDbConnection2007.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

namespace QlmLicenseLib
{
    // The ProgId and Guid give the class a fixed COM identity, so COM clients that registered it
    // depend on both values staying unchanged.
    [ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
    [Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
    [ComVisible(true)]
    [ToolboxItem(false)]
#pragma warning disable CA1416
    public class QlmFloatingLicenseMgrDb : QlmFloatingBase
#pragma warning restore CA1416
    {
        private const string CLASS_NAME = "QlmFloatingLicenseMgrDb";

        private string mDbPath = string.Empty;
        /// <summary>
        /// Holds the database password that GetODbConnection puts into the connection string. It
        /// starts empty, is replaced by InitializeDb, and the settings-file constructor sets it
        /// from the license's DB_PASSWORD.
        /// </summary>
        private SecureString mDbPassword = new SecureString();

        #region Constructors

        /// <summary>
        /// Database floating class constructor
        /// </summary>
        [SupportedOSPlatform ("windows")]
        public QlmFloatingLicenseMgrDb() : base()
        {
            // Without an explicit node name, the node is identified by the local machine name.
            computerName = QlmCrypto.GetLocalMachineName();
            _nodeName = QlmCrypto.GetLocalMachineName();

            // Builds a fresh license and a validator that accepts older versions, keyed by the
            // UserProjectsKey and UserLicenseKey values.
            licenseValidator = QlmFloatingLicenseValidator.Initialize(QlmLicense.Initialize(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, UserProjectsKey, UserLicenseKey);
            // InitializeComputerInfo dereferences licenseValidator.License, so every constructor
            // must assign the validator before calling it.
            InitializeComputerInfo();
        }

        /// <summary>
        /// Database floating class constructor
        /// </summary>
        /// <param name="license"></param>
        /// <param name="nodeName"></param>
        public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName) : base()
        {
            // This overload takes the caller's license with the two-argument validator
            // initializer, unlike the string-first constructor below, which requests older-version
            // handling and the user keys.
            licenseValidator = QlmFloatingLicenseValidator.Initialize(license, false);
            computerName = QlmCrypto.GetLocalMachineName();
            _nodeName = nodeName;
            InitializeComputerInfo();
        }

        /// <summary>
        /// Database floating class constructor
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="license"></param>
        [SupportedOSPlatform ("windows")]
        public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license) : base()
        {
            licenseValidator = QlmFloatingLicenseValidator.Initialize(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, UserProjectsKey, UserLicenseKey);
            computerName = QlmCrypto.GetLocalMachineName();
            _nodeName = nodeName;
            InitializeComputerInfo();
        }

        /// <summary>
        /// Database floating class constructor
        /// </summary>
        /// <param name="settingsFile"></param>
        /// <param name="nodeName"></param>
        [SupportedOSPlatform ("windows")]
        public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName) : base()
        {
            QlmLicense license = QlmLicense.Initialize(true);
            // The settings file is loaded into the new license before DB_PASSWORD is read, because
            // that property is only filled from the settings.
            license.SetSubscriptionSettingsFile(QlmCrypto.RemoveEnvironmentVar(settingsFile));

            //for encrypted projects, get the password
            if (!QlmLicense.IsNullOrWhiteSpace(license
                    .DB_PASSWORD))
            {
                try
                {
                    // A failed conversion leaves mDbPassword as the empty SecureString from its
                    // field initializer, so later connections are opened without a password.
                    mDbPassword = QlmCrypto.GetSecureString(this, license.DB_PASSWORD);
                }
                catch
                {
                    //ignore if we can't generate a decrypted string
                }
            }
            // This constructor sets no provider or path, so the database stays unusable until
            // InitializeDb runs.
            licenseValidator = QlmFloatingLicenseValidator.Initialize(license, false);
            _nodeName = nodeName;
            InitializeComputerInfo();
        }

        /// <summary>
        /// Database floating class constructor
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="dbPassword"></param>
        /// <param name="dbProvider"></param>
        /// <param name="settingsFile"></param>
        /// <param name="nodeName"></param>
        [SupportedOSPlatform ("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, string settingsFile, string nodeName)
            : base()
        {
            QlmLicense license = QlmLicense.Initialize(true);
            license.SetSubscriptionSettingsFile(QlmCrypto.RemoveEnvironmentVar(settingsFile));
            // A non-blank DB_PASSWORD in the settings file overrides the dbPassword argument. For
            // example, a caller passing "abc" with a settings password "xyz" connects with "xyz".
            if (!QlmLicense.IsNullOrWhiteSpace(license.DB_PASSWORD))
            {
                dbPassword = license.DB_PASSWORD;
            }
            licenseValidator = QlmFloatingLicenseValidator.Initialize(license, false);
            _nodeName = nodeName;
            // SetDbProvider runs first and decides dbInitialized, and the path is stored only when
            // that flag ends up true. Both out results of SetDatabaseFilePath are discarded.
            SetDbProvider(dbProvider);
            if (dbInitialized)
            {
                SetDatabaseFilePath(this, dbPath, dbPassword, false, out var _, out var _);
            }
            InitializeComputerInfo();
        }

        /// <summary>
        /// Database floating class constructor
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="dbPassword"></param>
        /// <param name="dbProvider"></param>
        /// <param name="license"></param>
        /// <param name="nodeName"></param>
        [SupportedOSPlatform ("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName) : base()
        {
            licenseValidator = QlmFloatingLicenseValidator.Initialize(license, false);
            _nodeName = nodeName;
            SetDbProvider(dbProvider);
            // Unlike the settings-file variant, this constructor calls SetDatabaseFilePath without
            // checking dbInitialized, and it applies the caller's password unchanged.
            SetDatabaseFilePath(this, dbPath, dbPassword, false, out var _, out var _);
            InitializeComputerInfo();
        }

        #endregion

        /// <summary>
        /// Clears the license's computer key so that no key from an earlier context is carried into
        /// this manager.
        /// </summary>
        private void InitializeComputerInfo()
        {
            computerName = QlmCrypto.GetLocalMachineName();
            licenseValidator.License.ComputerKey = string.Empty;
        }

        /// <summary>
        /// Copies the plain string into a new SecureString one character at a time and seals it
        /// read-only. A null input throws ArgumentNullException and an empty string gives an empty
        /// SecureString.
        /// </summary>
        private System.Security.SecureString CreateSecureString(string szStr)
        {
            if (szStr == null)
            {
                throw new ArgumentNullException("Str");
            }

            int i;
            string c;
            var s = new System.Security.SecureString();
            for (i = 0, c = szStr; i < c.Length; i++)
            {
                s.AppendChar(c[i]);
            }

            // Sealing the SecureString stops later code from appending to the stored password.
            s.MakeReadOnly();
            return s;
        }

        /// <summary>
        /// Floating name
        /// </summary>
        public override string NodeName
        {
            get
            {
                return _nodeName;
            }

            set
            {
                // NodeName, GetFloatingNodeName and SetFloatingNodeName all share _nodeName, which
                // ReadStoredNodeInfo and SetOfflineModeEx use to find this node's log row.
                _nodeName = value;
            }
        }

        /// <summary>
        /// Gets the floating database file name
        /// </summary>
        /// <returns></returns>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Sets the floating database file name
        /// </summary>
        /// <param name="nn"></param>
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        /// Sets the license object
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            // The setter casts to the concrete QlmLicense, so any other IQlmLicense implementation
            // throws InvalidCastException.
            set => licenseValidator.License = (QlmLicense)value;
        }

        /// <summary>
        /// sets the settings file (this will also retrieve the information)
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                // Replaces the validator with one built from the new settings. It does not reread
                // DB_PASSWORD or change the database path, unlike the settings-file constructor.
                var license = QlmLicense.Initialize(true);
                license.SetSubscriptionSettingsFile(QlmCrypto.RemoveEnvironmentVar(value));
                licenseValidator = QlmFloatingLicenseValidator.Initialize(license);
            }
        }

        /// <summary>
        /// Gets the database type of the floating database file
        /// </summary>
        public override FloatingDbType DbType => string.Equals(Path.GetExtension(GetDatabaseTypeFromFile(this)), "Microsoft.ACE.OLEDB.16.0", StringComparison.OrdinalIgnoreCase) ? FloatingDbType.DbMsAccess : FloatingDbType.DbSql;

        /// <summary>
        /// Gets the activation key from the main database
        /// </summary>
        /// <returns></returns>
        public override string GetActivationKey()
        {
            // Returns an empty string before the database is set up, rather than querying it.
            if (!dbInitialized)
            {
                return string.Empty;
            }

            // The result is the third out value of GetLicenseInfo when that call succeeds, and an
            // empty string otherwise. All other out values are discarded.
            return GetLicenseInfo(this, out string _activationKey, out string __,
                out string ___, out string ____,
                out string _____, out string ______)
                ? ___
                : string.Empty;
        }

        /// <summary>
        /// Initializes the database with a user supplied path and password, and licensing 
        /// key information.
        /// </summary>
        /// <param name="dbPath">The path to the database file</param>
        /// <param name="dbPassword">The password to access the database</param>
        /// <param name="registerDb">Optional. Pass in true if you want to automatically register the database 
        /// for licensing.</param>
        /// <param name="licenseRegistered">Returns true if the license is registered</param>
        /// <param name="errorMessage">Returns an error message if the value returned is false</param>
        /// <returns>Returns true on success, otherwise false</returns>
        [SupportedOSPlatform ("windows")]
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered,
            out string errorMessage)
        {
            // isSuccess stays false on any exception, so a thrown error yields false with
            // errorMessage filled in and licenseRegistered left at whatever value it had reached.
            var isSuccess = false;
            licenseRegistered = false;
            errorMessage = string.Empty;

            // A null or empty path returns false with an empty errorMessage, because no exception
            // is raised to fill it.
            if (string.IsNullOrEmpty(dbPath))
            {
                return false;
            }

            try
            {
                // Set database path
                var dbPathNormalized = QlmCrypto.RemoveEnvironmentVar(dbPath);
                // The path is normalized first. For a local file, the file must exist and must not
                // be read-only, since registration and schema upgrades write to it. Either failure
                // throws and is reported through errorMessage.
                if (IsLocalDatabaseFile(dbPathNormalized))
                {
                    if (File.Exists(dbPathNormalized) == false)
                    {
                        throw new Exception(QlmLicenseLib.Properties.Resources.ERROR_CORRUPTED_DB_FILENOTFOUND.Format(dbPathNormalized));
                    }

                    if ((File.GetAttributes(dbPathNormalized) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        throw new Exception(QlmLicenseLib.Properties.Resources.ERROR_CORRUPTED_DB_NOWRITEACCESS.Format(dbPathNormalized));
                    }
                }

                // The path and password become shared state here, before the provider is chosen,
                // because SetOleDbTypeFromFilePath and every later connection read them.
                // CreateSecureString throws on a null password, which ends initialization with
                // false.
                this.dbPath = dbPathNormalized;

                // Set database password
                mDbPassword = CreateSecureString(dbPassword);

                // Selects Jet or ACE from the file extension before the first read of DbInfo.
                SetOleDbTypeFromFilePath(dbPathNormalized);
                if (GetDatabaseInfo(this, out var a, out var b, out var c,
                        out var d, out var e, out var f,
                        out var g, out var _))
                {
                    // A stored activation key counts as registered. Only then are the key,
                    // computer data and version copied into the shared fields and onto the
                    // validator, where ValidateLicense later reads them.
                    licenseRegistered = string.IsNullOrEmpty(c) == false;
                    if (licenseRegistered)
                    {
                        activationKey = c;
                        computerKey = d;
                        computerID = e;
                        majorVersion = f;
                        minorVersion = g;
                        licenseValidator.MajorVersion = majorVersion;
                        licenseValidator.MinorVersion = minorVersion;
                    }
                }
                else if (registerDb == false)
                {
                    // An unreadable or unregistered database is rejected unless the caller asked
                    // to register it in this call.
                    throw new Exception("The database path '{0}' is not registered for use with {1}.".Format(dbPath, GetDatabaseTypeFromFile(this)));
                }

                // Schema columns are added before registration writes, so a database without the
                // newer columns can still be registered. The result of UpdateDbVersion does not
                // affect isSuccess.
                UpdateDbVersion();

                if (registerDb)
                {
                    var dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                    SetupDbConnection(dt, GetDbConnectionProvider(this));
                    var recordCount = dt.GetRecordCount();
                    // An empty DbInfo table gets a new record with blank keys and this path. An
                    // existing record only has its path replaced, which keeps any registered keys.
                    // Success means at least one row was affected.
                    if (recordCount == 0)
                    {
                        isSuccess = dt.AddNewRecord(0, "Successful", DateTime.Now, string.Empty,
                                string.Empty, string.Empty, dbPathNormalized, UserProjectsKey,
                                UserLicenseKey)
                            > 0;
                    }
                    else
                    {
                        isSuccess = dt.UpdateDatabasePath(dbPathNormalized) > 0;
                    }
                }
                else
                {
                    isSuccess = true;
                }

                if (isSuccess)
                {
                    // The offline-duration setup runs only after a successful initialization.
                    EnsureOfflineModeDuration(this);
                }
            }
            catch (Exception ex)
            {
                // The same formatted exception text goes both to the log file and to errorMessage.
                QlmLicense.LogToFile(1, 5, nameof(InitializeDb), ErrorHandler.Log(ex));
                errorMessage = ErrorHandler.Log(ex);
            }

            return isSuccess;
        }

        /// <summary>
        /// Registers a license with the db identified in the constructor of this object
        /// You must call Initialize first, and the call this method. If the Database file
        /// set is not initialized, this method will initialize it.
        /// </summary>
        /// <param name="activationKey">The activation key to register</param>
        /// <param name="computerKey">The computer key tied to the activation key</param>
        /// <param name="computerID">The computer id associated with the computer key</param>
        /// <returns>Returns true on success, otherwise false</returns>
        [SupportedOSPlatform ("windows")]
        [SupportedOSPlatform("windows")]
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            // Reads the whole DbInfo table only to decide between inserting and updating, because
            // the table is treated as holding one record.
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
            SetupDbConnection(adapter, GetDbConnectionProvider(this));
            qlmFloatingDataSet.DbInfoDataTable dt = adapter.GetData();

            int ret = 0;
            if (dt.Count == 0)
            {
                // All four strings pass through ToSafeDataValue before being stored. The insert
                // also records the current dbPath, while the update branch leaves the stored path
                // untouched.
                ret = adapter.AddNewRecord(0, "Successful", DateTime.Now, QlmDataTypes.ToSafeDataValue(activationKey), QlmDataTypes.ToSafeDataValue(computerKey), QlmDataTypes.ToSafeDataValue(computerID), QlmDataTypes.ToSafeDataValue(dbPath), UserProjectsKey, UserLicenseKey);
            }
            else
            {
                ret = adapter.UpdateRecords(QlmDataTypes.ToSafeDataValue(activationKey), QlmDataTypes.ToSafeDataValue(computerKey), QlmDataTypes.ToSafeDataValue(computerID), UserProjectsKey, UserLicenseKey);
            }
            // Reports success when the insert or update affected at least one row.
            return ret > 0;
        }

        /// <summary>
        /// Unregisters the current license in the database set by the constructor.
        /// </summary>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        public override bool UnregisterLicense()
        {
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
            SetupDbConnection(adapter, GetDbConnectionProvider(this));
            qlmFloatingDataSet.DbInfoDataTable dt = adapter.GetData();

            int ret = 0;
            if (dt.Count == 0)
            {
                // Unregistering clears the keys and stores -1 for both key numbers instead of
                // deleting the record, so an empty table ends up with a blank record.
                ret = adapter.AddNewRecord(0, "Successful", DateTime.Now, string.Empty, string.Empty, string.Empty, string.Empty, -1, -1);
            }
            else
            {
                // The stored path is cleared only after the key update affected a row. The return
                // value reflects the key update alone.
                ret = adapter.UpdateRecords(string.Empty, string.Empty, string.Empty, -1, -1);
                if (ret > 0)
                {
                    adapter.UpdateDatabasePath(string.Empty);
                }
            }
            return ret > 0;
        }

        /// <summary>
        /// Activates a floating license
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName,
            out string message)
        {
            // Checks run in order: database initialized, database reachable, license valid,
            // existing log row for the node, then seat count. The first failure decides the
            // returned status.
            message = string.Empty;
            var retstat = QlmActivationStatus.NoMoreLicenses;
            var logTime = DateTime.Now;

            //ensure we are activated before starting.
            if (dbInitialized == false)
            {
                // Both an uninitialized database and an unreachable one report DbNotFound. In the
                // second case the message comes from IsDbAvailable.
                return QlmActivationStatus.DbNotFound;
            }

            if (!IsDbAvailable(this, out message))
            {
                return QlmActivationStatus.DbNotFound;
            }

            //
            // Check the license for validity, and to see if there are any 
            // licenses available.
            if (!CheckQlmLicense(this, out var floatingCount, out var totalActivations,
                    out message))
            {
                // CheckQlmLicense also supplies the seat limit (floatingCount) and the current
                // number of log rows (totalActivations), which are used further down.
                return QlmActivationStatus.InvalidLicense;
            }

            var logAdapter = GetActivationLogAdapter(this);
            var logDt = logAdapter.NodeLoginCount(nodeName);
            // An existing row for the node means it already holds a seat. The method then
            // refreshes that row and reports AlreadyActivated without taking a new seat.
            if (logDt.Count > 0)
            {
                qlmFloatingDataSet.ActivationLogRow logRow =
                    (qlmFloatingDataSet.ActivationLogRow)logDt.Rows[0];
                if (logRow != null)
                {
                    var node = GetNodeFromActivationLogRow(logRow);
                    // For an offline node whose offline timeframe is still valid, the offline info
                    // is cleared and the row is marked online with a new login time. An offline
                    // node whose timeframe has lapsed is left unchanged but still reports
                    // AlreadyActivated.
                    if (node.OfflineMode)
                    {
                        if (IsOfflineTimeframeValid(this, node.LoginTime, node.OfflineModeDurationRemaining, out int _, out string _))
                        {
                            UpdateActivationLogOfflineInfo(this, false, -1, out string _);
                            logAdapter.UpdateActivationLog(logTime, false, DateTime.MinValue, -1, nodeName);
                        }
                    }
                    else
                    {
                        // For an online node, this only refreshes the login time.
                        logAdapter.UpdateActivationLog(logTime, false, DateTime.MinValue, -1, nodeName);
                    }
                }

                // The message is formatted with computerName, not the nodeName argument.
                message = QlmLicenseLib.Properties.Resources.NODE_IS_ACTIVATED.Format(computerName);
                return QlmActivationStatus.AlreadyActivated;
            }

            //see if we can activate a license.
            var prevOfflineModeDurationRemaining = 0;
            // Expired rows are purged only when the seats look full. CountReleasedNodes returns
            // the number it deleted, or -1 when none qualified.
            if (totalActivations >= floatingCount)
            {
                prevOfflineModeDurationRemaining = CountReleasedNodes();
            }

            // For example, with floatingCount 5 and totalActivations 5, releasing two nodes gives
            // 5 - 2 = 3, below 5, so the node is added. If nothing was released, the result is 5 -
            // (-1) = 6 and NoMoreLicenses is returned.
            if ((totalActivations - prevOfflineModeDurationRemaining) >= floatingCount)
            {
                message = QlmLicenseLib.Properties.Resources.ERROR_NO_MORE_LICENSES.Format(floatingCount);
                retstat = QlmActivationStatus.NoMoreLicenses;
            }
            else if (logAdapter.AddNewRecord(computerName, nodeName, logTime, logTime, 1,
                    string.Empty, false, DateTime.MinValue) > 0)
            {
                message = QlmLicenseLib.Properties.Resources.ACTIVATION_SUCCESS.Format(computerName);
                retstat = QlmActivationStatus.Activated;
            }
            else
            {
                // An insert that affects no rows gives FailedToActivate with an empty message.
                retstat = QlmActivationStatus.FailedToActivate;
            }

            return retstat;
        }

        /// <summary>
        /// Releases a floating license
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool isSuccess = false;
            message = string.Empty;

            //ensure we are activated before starting.
            if (dbInitialized == false)
            {
                // Returns false with an empty message when the database was never initialized.
                return false;
            }

            // The node cannot release while it is offline. The message used is the resource named
            // ERROR_QLMDLL_NOT_FOUND.
            if (IsOffline(out bool wasOffline, out string errorMessage))
            {
                message = QlmLicenseLib.Properties.Resources.ERROR_QLMDLL_NOT_FOUND;
                return false;
            }

            try
            {
                //If node has not been activated this method does not return an error
                isSuccess = GetActivationLogAdapter(this).DeleteNodeActivation(nodeName) > 0;
                // Deleting zero rows is not an error, so releasing a node that holds no seat
                // returns false with the already-released message rather than a failure message.
                if (isSuccess)
                {
                    message = QlmLicenseLib.Properties.Resources.RELEASE_SUCCESS.Format(computerName);
                }
                else
                {
                    message = QlmLicenseLib.Properties.Resources.RELEASE_NODE_ALREADY_RELEASED.Format(computerName);
                }
            }
            catch (Exception ex)
            {
                // Any exception from the delete is folded into the release-failure message, and
                // isSuccess stays false.
                message = QlmLicenseLib.Properties.Resources.RELEASE_FAIL.Format(computerName, ErrorHandler.Log(ex));
            }

            return isSuccess;
        }

        /// <summary>
        /// This method checks if the node name specified is already activated
        /// in the database. This does NOT check if the node is activated on the same
        /// machine as where this code is running. This only checks to see if the node is
        /// already activated in the database.
        /// </summary>
        /// <param name="nodeName">The name of the node to verify.</param>
        /// <param name="message">A message that explains the state of the activation</param>
        /// <returns>A QlmActivationStatus value</returns>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            QlmActivationStatus retstat = QlmActivationStatus.NotActivated;

            message = string.Empty;

            if (dbInitialized == false)
            {
                return QlmActivationStatus.DbNotFound;
            }

            if (!IsDbAvailable(this, out message))
            {
                return QlmActivationStatus.DbNotFound;
            }

            // Activation here means that the log holds at least one row for the node name. Nothing
            // about the calling machine is checked.
            if (GetActivationLogAdapter(this).NodeLoginCount(nodeName).Count > 0)
            {
                retstat = QlmActivationStatus.AlreadyActivated;
                message = QlmLicenseLib.Properties.Resources.NODE_IS_ACTIVATED.Format(nodeName);
            }
            else
            {
                message = QlmLicenseLib.Properties.Resources.NODE_NOT_ACTIVATED.Format(nodeName);
            }

            return retstat;
        }

        /// <summary>
        /// Gets an xml string of all activated floating licenses
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public override string GetActivatedLicenses(out string message)
        {
            // Returns an empty string both when the database is uninitialized and when the log has
            // no rows, so an empty result alone does not separate these cases from an error.
            message = string.Empty;
            string sresult = string.Empty;
            if (dbInitialized == false)
            {
                return string.Empty;
            }

            try
            {
                var logAdapter = GetActivationLogAdapter(this);
                if (logAdapter != null)
                {
                    var logDt = logAdapter.GetActivationLog();
                    if (logDt != null && logDt.Rows.Count > 0)
                    {
                        // Builds an ActivationLog element with one Node child per row, holding
                        // ComputerName, LoginTime, OfflineMode, OfflineModeLastDate and
                        // OfflineModeDurationRemaining.
                        var xs = new IsXmlArgument();
                        xs.StartElement("ActivationLog");

                        foreach (qlmFloatingDataSet.ActivationLogRow logRow in logDt.Rows)
                        {
                            xs.StartElement("Node");
                            xs.AddElementValue("ComputerName", QlmDataTypes.ToSafeDataValue(Convert.ToString(logRow["ComputerName"])));
                            DateTime loginTime = (DateTime)logRow["LoginTime"];
                            // Dates are written as yyyy-MM-dd HH:mm:ss with the invariant culture
                            // so that the XML is the same on every locale.
                            xs.AddElementValue("LoginTime", loginTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));

                            if (logRow.IsOfflineModeNull())
                            {
                                xs.AddElementValue("OfflineMode", "False");
                            }
                            else
                            {
                                xs.AddElementValue("OfflineMode", Convert.ToString(logRow["OfflineMode"]));
                            }

                            if (logRow.IsOfflineModeLastDateNull())
                            {
                                xs.AddElementValue("OfflineModeLastDate", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                            }
                            else
                            {
                                DateTime lastDate = (DateTime)logRow["OfflineModeLastDate"];
                                xs.AddElementValue("OfflineModeLastDate", lastDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
                            }

                            if (logRow.IsOfflineModeDurationRemainingNull())
                            {
                                xs.AddElementValue("OfflineModeDurationRemaining", string.Empty);
                            }
                            else
                            {
                                int durationRemaining = (int)logRow["OfflineModeDurationRemaining"];
                                xs.AddElementValue("OfflineModeDurationRemaining", durationRemaining.ToString());
                            }

                            xs.EndElement();
                        }

                        xs.EndElement();
                        sresult = xs.XmlString;
                    }
                }
                else
                {
                    // Runs only when GetActivationLogAdapter returns null, and reports the path as
                    // unregistered for the current provider.
                    message = "The database path '{0}' is not registered for use with {1}.".Format(dbPath, GetDatabaseTypeFromFile(this));
                }
            }
            catch (Exception ex)
            {
                message = ErrorHandler.Log(ex);
                // The exception text is returned in message and also written to the log file, and
                // sresult stays empty.
                QlmLicense.LogToFile(4, 40, nameof(GetActivatedLicenses), ErrorHandler.Log(ex));
            }

            return sresult;
        }

        /// <summary>
        /// Verifies that a Db File is valid.
        /// </summary>
        /// <param name="dbFile">The path and filename of the DB file</param>
        /// <returns></returns>
        public override bool IsDbFileValid(string dbFile)
        {
            // Accepts only .mdb or .accdb extensions, compared case-insensitively after trimming.
            // The file itself is never opened, and a null argument throws at Trim.
            return string.Compare(Path.GetExtension(dbFile.Trim()), ".mdb", true) == 0 ||
string.Compare(Path.GetExtension(dbFile.Trim()), ".accdb", true) == 0;
        }

        /// <summary>
        /// Call this method to determine if this computer is in offline mode or not.
        /// </summary>
        /// <param name="wasOffline">Indicates that this computer was offline before connecting the license server</param>
        /// <param name="errorMessage">Any error message</param>
        /// <returns>Returns true if the computer is offline</returns>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            NodeInfo _node = null;
            int offlineExpiryTimeInMins;

            bool _isOffline = false;
            errorMessage = string.Empty;
            wasOffline = false;
            try
            {
                // A network outage counts as offline straight away. Otherwise the node is offline
                // only while its stored row is in offline mode and the offline timeframe is no
                // longer valid.
                if (IsNetworkOffline(this, ref wasOffline, ref errorMessage))
                {
                    _isOffline = true;
                }
                else
                {
                    _node = ReadStoredNodeInfo();
                    if (_node != null && _node.OfflineMode)
                    {
                        // For example, a node that went offline with a remaining duration the
                        // validator still accepts reports false here, meaning it is usable. Once
                        // that timeframe lapses, the method returns true.
                        _isOffline = !IsOfflineTimeframeValid(this,
                                                              _node.LoginTime,
                                                              _node.OfflineModeDurationRemaining,
                                                              out offlineExpiryTimeInMins,
                                                              out errorMessage);
                    }
                }
            }
            catch (Exception)
            {
                //ignore errors
            }

            // Exceptions are swallowed, so a failure while checking reports online (false) with
            // wasOffline and errorMessage holding whatever they had reached.
            return _isOffline;
        }

        /// <summary>
        /// Call this method to set the network to offline mode. WARNING!! - This flag can
        /// be intercepted and modified and is not a foolproof protection against network cheating.
        /// </summary>
        /// <param name="offline">True to set the node to offline mode, otherwise false</param>
        /// <param name="errorMessage">Any error message</param>
        /// <returns>True on success, otherwise false</returns>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Uses the license's maximum offline duration as the requested duration.
            return InternalSetOfflineMode(this, offline, QlmLicense.GetMaxOfflineDuration(licenseValidator.License), out errorMessage);
        }

        /// <summary>
        /// Sets a new offline mode duration
        /// </summary>
        /// <param name="offline">True to set the node to offline mode, otherwise false</param>
        /// <param name="offlineDuration">When true, the duration in seconds the node offline mode expires</param>
        /// <param name="errorMessage">Any error message</param>
        /// <returns>True on success, otherwise false</returns>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool isUpdateSuccess = false;
            errorMessage = string.Empty;

            if (dbInitialized == false)
            {
                return false;
            }

            try
            {
                // Clamps the request to the license maximum. For example, with a maximum of 3600
                // and a request of 7200, 3600 is stored.
                if (offlineDuration > QlmLicense.GetMaxOfflineDuration(licenseValidator.License))
                {
                    offlineDuration = QlmLicense.GetMaxOfflineDuration(licenseValidator.License);
                }

                // The shared offline info is updated first, and this node's log row is written
                // only if that succeeds. Success requires the row update to affect a row.
                if (UpdateActivationLogOfflineInfo(this, offline, offlineDuration, out errorMessage))
                {
                    isUpdateSuccess = GetActivationLogAdapter(this).UpdateActivationLog(offline, DateTime.Now, offlineDuration, nodeName: _nodeName) > 0;
                }

            }
            catch (Exception ex)
            {
                // Exception text is appended to any message already set by
                // UpdateActivationLogOfflineInfo.
                errorMessage = string.Concat(errorMessage, ErrorHandler.Log(ex));
            }

            return isUpdateSuccess;
        }

        /// <summary>
        /// Gets user data 1
        /// </summary>
        /// <param name="userData1"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        public override bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = string.Empty;

            bool goodStatus = false;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                SetupDbConnection(dt, GetDbConnectionProvider(this));

                // Reads DbInfo-level user data, which is shared by all nodes, unlike the per-node
                // variant.
                qlmFloatingDataSet.DbInfoDataTable rtdt = dt.GetUserData1();
                if (rtdt != null && rtdt.Count > 0)
                {
                    qlmFloatingDataSet.DbInfoRow row = (qlmFloatingDataSet.DbInfoRow)rtdt.Rows[0];
                    // A record whose UserData1 is null returns false with an empty errorMsg. Only
                    // a missing record sets ERROR_DATA_NOT_SET.
                    if (row.IsUserData1Null() == false)
                    {
                        // Stored values are RSA-encrypted by SetUserData1, so they are decrypted
                        // here. A decryption failure is caught and returned as errorMsg.
                        userData1 = QlmCrypto.RSADecrypt(this, row.UserData1);
                        goodStatus = true;
                    }
                }
                else
                {
                    errorMsg = QlmLicenseLib.Properties.Resources.ERROR_DATA_NOT_SET;
                }
            }
            catch (Exception ex)
            {
                errorMsg = ErrorHandler.Log(ex);
            }
            return goodStatus;
        }

        /// <summary>
        /// Sets user data 1
        /// </summary>
        /// <param name="userData1"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool goodStatus = false;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter dt = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                SetupDbConnection(dt, GetDbConnectionProvider(this));

                // The value is encrypted before storage, and the update also records the current
                // time. Zero affected rows gives a fixed failure message.
                if (dt.UpdateUserData1(QlmCrypto.RSAEncrypt(this, userData1), DateTime.Now) > 0)
                {
                    goodStatus = true;
                }
                else
                {
                    errorMsg = "Failed to update the user data.";
                }
            }
            catch (Exception ex)
            {
                errorMsg = ErrorHandler.Log(ex);
            }

            return goodStatus;
        }

        /// <summary>
        /// Gets user data 1
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="userData1"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = string.Empty;
            bool goodStatus = false;
            try
            {
                var ac = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
                // Builds the adapter through SetupDbConnection2007 directly instead of
                // GetActivationLogAdapter, and then reads only the node's first log row.
                SetupDbConnection2007(ac, GetDbConnectionProvider(this));
                qlmFloatingDataSet.ActivationLogDataTable dt = ac.NodeLoginCount(nodeName);
                if (dt != null && dt.Rows.Count > 0)
                {
                    qlmFloatingDataSet.ActivationLogRow row = (qlmFloatingDataSet.ActivationLogRow)dt.Rows[0];
                    // As with the shared variant, a row whose UserData1 is null returns false with
                    // no error message.
                    if (row.IsUserData1Null() == false)
                    {
                        userData1 = QlmCrypto.RSADecrypt(this, row.UserData1);
                        goodStatus = true;
                    }
                }
                else
                {
                    errorMsg = QlmLicenseLib.Properties.Resources.ERROR_DATA_NOT_SET_PER_NODE;
                }
            }
            catch (Exception ex)
            {
                errorMsg = ErrorHandler.Log(ex);
            }

            return goodStatus;
        }

        /// <summary>
        /// Sets user data 1
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="userData1"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool goodStatus = false;
            try
            {
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter ac = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
                SetupDbConnection2007(ac, GetDbConnectionProvider(this));

                // Updates only the log row matching nodeName, so a node with no activation row
                // fails with the fixed message.
                if (ac.UpdateUserData1(QlmCrypto.RSAEncrypt(this, userData1), nodeName) > 0)
                {
                    goodStatus = true;
                }
                else
                {
                    errorMsg = "Failed to update the user data for the node.";
                }
            }
            catch (Exception ex)
            {
                errorMsg = ErrorHandler.Log(ex);
            }

            return goodStatus;
        }

        /// <summary>
        /// Gets a connection to the database
        /// </summary>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        private OleDbConnection GetODbConnection()
        {
            OleDbConnection dataConn = new OleDbConnection();
            // Both branches build a provider, data source and Jet password connection string with
            // the password unsecured from mDbPassword. The log lines record the provider and path
            // but not the password.
            if (string.Equals(Path.GetExtension(GetDatabaseTypeFromFile(this)), "Microsoft.Jet.OLEDB.4.0", StringComparison.OrdinalIgnoreCase))
            {
                dataConn.ConnectionString = string.Format(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source={1};Jet OLEDB:Database Password={2}", GetDatabaseTypeFromFile(this), dbPath, QlmCrypto.ToUnSecureString(mDbPassword));
                QlmLicense.LogToFile(4, 30, nameof(GetODbConnection), "{0} = {1}".Format(GetDatabaseTypeFromFile(this), dbPath));
            }
            else
            {
                dataConn.ConnectionString = string.Format("Provider={0};Data Source={1};Jet OLEDB:Database Password={2}", GetDatabaseTypeFromFile(this), dbPath,
                    QlmCrypto.ToUnSecureString(mDbPassword));
                QlmLicense.LogToFile(4, 35, nameof(GetODbConnection), "{0} = {1}".Format(GetDatabaseTypeFromFile(this), dbPath));
            }

            return dataConn;
        }

        /// <summary>
        /// Gets the database data
        /// </summary>
        /// <param name="_dbPathInDb"></param>
        /// <param name="_dbDecryptedPathInDb"></param>
        /// <param name="_activationKey"></param>
        /// <param name="_computerKey"></param>
        /// <param name="_computerID"></param>
        /// <param name="_errorMessage"></param>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out string _errorMessage)
        {
            // Delegates to GetDatabaseInfo and discards the major and minor version values.
            return GetDatabaseInfo(this, out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey,
                out _computerKey, out _computerID, out int _, out int _, out _errorMessage);
        }


        /// <summary>
        /// Gets the database data including the version
        /// </summary>
        /// <param name="_dbPathInDb"></param>
        /// <param name="_dbDecryptedPathInDb"></param>
        /// <param name="_activationKey"></param>
        /// <param name="_computerKey"></param>
        /// <param name="_computerID"></param>
        /// <param name="_majorVersion"></param>
        /// <param name="_minorVersion"></param>
        /// <param name="_errorMessage"></param>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage)
        {
            // Defaults are empty strings and -1 for both versions, so a caller can tell when a
            // version column is null or missing.
            _activationKey =
                _computerKey =
                _computerID = _errorMessage = _dbPathInDb = _dbDecryptedPathInDb = string.Empty;
            _majorVersion =
                _minorVersion = -1;

            bool retStatus = false;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter adapter = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                SetupDbConnection(adapter, GetDbConnectionProvider(this));

                qlmFloatingDataSet.DbInfoDataTable dt = adapter.GetData();
                qlmFloatingDataSet.DbInfoRow row = null;

                // Returns true whenever DbInfo has at least one record, even if its key fields are
                // blank. An empty table returns false with no message.
                if (dt.Count > 0)
                {
                    row = (qlmFloatingDataSet.DbInfoRow)dt.Rows[0];

                    if (row != null)
                    {
                        _activationKey = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["ActivationKey"]));
                        _computerKey = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["ComputerKey"]));
                        _computerID = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["ComputerID"]));

                        if (row.IsMajorVersionNull() == false)
                        {
                            _majorVersion = (int)row["MajorVersion"];
                        }
                        if (row.IsMinorVersionNull() == false)
                        {
                            _minorVersion = (int)row["MinorVersion"];
                        }

                        // Both path outputs receive the same stored value; no decryption happens
                        // here.
                        _dbPathInDb = _dbDecryptedPathInDb = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["DatabasePath"]));
                    }

                    retStatus = true;
                }
            }
            catch (Exception ex)
            {
                // On an exception the defaults set above are returned along with the logged error
                // text.
                QlmLicense.LogToFile(1, 10, nameof(GetDbDataEx1), ErrorHandler.Log(ex));
                _errorMessage = ErrorHandler.Log(ex);
            }

            return retStatus;
        }

        /// <summary>
        /// This method determines if the database file is using MS Jet or 
        /// MS Ace. Ace supports older mdb files, but Jet does not support 
        /// newer mbd 2007+ files.
        /// </summary>
        /// <param name="dbPath">A fully valid path and file to the database</param>
        /// <returns></returns>
        private bool SetOleDbTypeFromFilePath(string dbPath)
        {
            bool isSuccess = false;
            // Returns false without choosing a provider when the database is not initialized.
            if (dbInitialized == false)
            {
                return false;
            }

            if (IsLocalDatabaseFile(dbPath))
            {
                // A local .mdb file tries Jet first and stops there if a test read works.
                // Otherwise, or for .accdb, it falls back to ACE and reports whether that test
                // read worked.
                if (Path.GetExtension(dbPath.Trim()).EndsWith("mdb", StringComparison.OrdinalIgnoreCase))
                {
                    SetDbProvider("Microsoft.Jet.OLEDB.4.0");
                    if (GetOleTestStatus(GetDatabaseTypeFromFile(this)))
                    {
                        return true;
                    }
                }

                SetDbProvider("Microsoft.ACE.OLEDB.16.0");
                if (GetOleTestStatus(GetDatabaseTypeFromFile(this)))
                {
                    isSuccess = true;
                }

                return isSuccess;
            }

            // A database that is not local is given the ACE provider without a test, and false is
            // returned.
            SetDbProvider("Microsoft.ACE.OLEDB.16.0");
            return isSuccess;
        }

        /// <summary>
        /// Opens a connection and validates the dataset
        /// </summary>
        /// <param name="dbProvider"></param>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        private bool GetOleTestStatus(string dbProvider)
        {
            // Success is assumed, and only an exception with this specific HResult marks the test
            // as failed. Any other exception still returns true. The connection comes from the
            // current provider, not the dbProvider argument.
            bool isSuccess = true;
            try
            {
                // The adapter is disposed after one read of DbInfo, because the read only has to
                // succeed or throw.
                using (qlmFloatingDataSetTableAdapters.DbInfoTableAdapter adptr = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter())
                {
                    SetupDbConnection(adptr, GetDbConnectionProvider(this));
                    adptr.GetData();
                }
            }
            catch (Exception ex)
            {
                if (ex.HResult == -2146233079)
                {
                    isSuccess = false;
                }
            }

            return isSuccess;
        }

        [SupportedOSPlatform ("windows")]
        private bool GetOleAceDatabaseInfo(out string errorMessage)
        {
            // Loads the registration keys into the shared fields and reports valid only when the
            // stored DatabasePath matches the current dbPath, compared case-insensitively.
            qlmFloatingDataSet.DbInfoRow row = null;
            bool valid = false;

            errorMessage = string.Empty;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter adptr = new qlmFloatingDataSetTableAdapters.DbInfoTableAdapter();
                SetupDbConnection(adptr, GetDbConnectionProvider(this));

                qlmFloatingDataSet.DbInfoDataTable dt = adptr.GetData();

                if (dt.Count > 0)
                {
                    row = (qlmFloatingDataSet.DbInfoRow)dt.Rows[0];

                    if (row != null)
                    {
                        // The shared key fields are overwritten before the path check, so they
                        // change even when the method returns false.
                        activationKey = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["ActivationKey"]));
                        computerKey = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["ComputerKey"]));
                        computerID = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["ComputerID"]));

                        string dbp;
                        dbp = QlmDataTypes.ToSafeDataValue(Convert.ToString(row["DatabasePath"]));
                        // A blank stored path means the data was not migrated. A different path is
                        // reported with the stored value appended.
                        if (string.IsNullOrEmpty(dbp))
                        {
                            errorMessage = QlmLicenseLib.Properties.Resources.ERROR_DATA_NOT_MIGRATED;
                        }
                        else if (string.Compare(dbp, dbPath, true) == 0)
                        {
                            valid = true;
                        }
                        else
                        {
                            errorMessage = string.Concat(QlmLicenseLib.Properties.Resources.ERROR_CORRUPTED_DBPATH, dbp);
                        }
                    }
                    else
                    {
                        errorMessage = QlmLicenseLib.Properties.Resources.ERROR_NO_EXISTING_DB;
                    }
                }
                else
                {
                    errorMessage = QlmLicenseLib.Properties.Resources.ERROR_NO_EXISTING_DB;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ErrorHandler.Log(ex);
            }

            return valid;
        }

        /// <summary>
        /// Gets information about the activation log
        /// </summary>
        /// <param name="logRow"></param>
        /// <returns></returns>
        private NodeInfo GetNodeFromActivationLogRow(qlmFloatingDataSet.ActivationLogRow logRow)
        {
            // Copies each column only when it is not null, leaving NodeInfo defaults otherwise. A
            // null row returns null. If an accessor throws, the partly filled node is returned.
            NodeInfo tmpNode = null;
            if (logRow != null)
            {
                try
                {
                    tmpNode = new NodeInfo();
                    tmpNode.Name = logRow.NodeName;
                    if (logRow.IsLoginTimeNull() == false)
                    {
                        tmpNode.LoginTime = logRow.LoginTime;
                    }

                    if (logRow.IsOfflineModeHasExpiredNull() == false)
                    {
                        tmpNode.OfflineModeHasExpired = logRow.OfflineModeHasExpired;
                    }

                    if (logRow.IsOfflineModeNull() == false)
                    {
                        tmpNode.OfflineMode = logRow.OfflineMode;
                    }

                    if (logRow.IsOfflineModeLastDateNull() == false)
                    {
                        tmpNode.OfflineModeLastDate = logRow.OfflineModeLastDate;
                    }

                    if (logRow.IsOfflineModeDurationRemainingNull() == false)
                    {
                        tmpNode.OfflineModeDurationRemaining = logRow.OfflineModeDurationRemaining;
                    }
                }
                catch
                {
                } //ignored
            }
            return tmpNode;
        }

        /// <summary>
        /// Reads the stored node information
        /// </summary>
        /// <returns></returns>
        private NodeInfo ReadStoredNodeInfo()
        {
            qlmFloatingDataSet.ActivationLogRow logRow = null;

            NodeInfo tmpNode = null;

            // Returns null when the database is not initialized, when the node has no log row, or
            // when the query throws.
            if (dbInitialized == false)
            {
                return null;
            }

            try
            {
                // The lookup uses this manager's _nodeName, and only the first matching row is
                // used.
                qlmFloatingDataSet.ActivationLogDataTable logDt = GetActivationLogAdapter(this).NodeLoginCount(_nodeName);
                if (logDt.Count > 0)
                {
                    logRow = (qlmFloatingDataSet.ActivationLogRow)logDt.Rows[0];
                    tmpNode = GetNodeFromActivationLogRow(logRow);
                }
            }
            catch (Exception)
            {
                //ignored
            }

            return tmpNode;

        }

        /// <summary>
        /// Validates a license
        /// </summary>
        /// <param name="totalNumLicenses"></param>
        /// <param name="numActiveLicenses"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            bool goodStatus = false;
            errorMsg = string.Empty;
            totalNumLicenses = 0;
            numActiveLicenses = 0;

            // The database must be initialized and an activation key must be loaded, normally by
            // InitializeDb. Both failures give the same resource message.
            if (dbInitialized == false)
            {
                errorMsg = QlmLicenseLib.Properties.Resources.ERROR_DLL_STARTUPFILENOTINIT;
                return false;
            }
            if (string.IsNullOrEmpty(activationKey))
            {
                errorMsg = QlmLicenseLib.Properties.Resources.ERROR_DLL_STARTUPFILENOTINIT;
                return false;
            }

            bool needsActivation = false;
            // The loaded keys are checked against the validator. needsActivation is computed but
            // not returned.
            if (licenseValidator.ValidateLicense(activationKey, computerKey, computerID, ref needsActivation, ref errorMsg))
            {
                // On success the seat limit comes from the license and the active count from the
                // log. For example, 10 licenses with 3 log rows give 10 and 3.
                totalNumLicenses = licenseValidator.License.NumberOfLicenses;
                var logAdapter = GetActivationLogAdapter(this);
                numActiveLicenses = (int)logAdapter.CountActivations();
                goodStatus = true;
            }

            return goodStatus;
        }

        /// <summary>
        /// Gets the ACE 2007 data table
        /// </summary>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        private qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter GetAccess2007ActivationLogAdapter()
        {
            // Creates an activation-log adapter wired through the 2007 connection setup.
            var ac = new qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter();
            SetupDbConnection2007(ac, GetDbConnectionProvider(this));
            return ac;
        }

        /// <summary>
        /// Determines if the database is a local database file
        /// </summary>
        /// <param name="dbPath"></param>
        /// <returns></returns>
        private bool IsLocalDatabaseFile(string dbPath)
        {
            // A provider value with an .mdb extension counts as local at once. Otherwise the path
            // must name an existing file ending exactly in ".mdb" or ".accdb", a case-sensitive
            // match, so ".MDB" is not accepted on this branch.
            bool isLocal = string.Equals(Path.GetExtension(GetDatabaseTypeFromFile(this)), ".mdb", StringComparison.OrdinalIgnoreCase);
            if (!isLocal && !string.IsNullOrEmpty(dbPath) && File.Exists(dbPath))
            {
                string extension = Path.GetExtension(dbPath.Trim());
                if (extension == ".mdb" || extension == ".accdb")
                {
                    isLocal = true;
                }
            }

            return isLocal;
        }

        /// <summary>
        /// Determines if the database is an MS Access database
        /// </summary>
        /// <returns></returns>
        private bool IsMsAccessDatabase()
        {
            // Compares the extension of the provider value with .accdb, ignoring case.
            return string.Equals(Path.GetExtension(GetDatabaseTypeFromFile(this)), ".accdb", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds the columns that newer versions of the database require
        /// </summary>
        /// <returns></returns>
        [SupportedOSPlatform ("windows")]
        private bool UpdateDbVersion()
        {
            bool isSuccess = true;
            DbConnection connection = null;
            try
            {
                // One connection is opened for all column checks and closed in the finally block,
                // even when a step throws.
                connection = new OleDbConnection(GetDbConnectionString(GetDbConnectionProvider(this)));
                if (connection != null)
                {
                    connection.Open();
                }

                // Passing an empty path means only the provider value can mark the database as
                // local, and the result only picks the debug message.
                if (IsLocalDatabaseFile(string.Empty))
                {
                    Debug.WriteLine("Updating local database");
                }
                else
                {
                    Debug.WriteLine("Updating remote database");
                }

                string error = string.Empty;
                // Every column is attempted, since &= does not short-circuit. One failure makes
                // the overall result false, and each call overwrites error, so only the last
                // message remains.
                isSuccess &= AddColumnIfMissing("DbInfo", "MinorVersion", "INTEGER", "0", true, connection, out error);
                isSuccess &= AddColumnIfMissing("DbInfo", "UserData1", "MEMO", "", true, connection, out error);
                isSuccess &= AddColumnIfMissing("DbInfo", "MajorVersion", "INTEGER", "", true, connection, out error);
                isSuccess &= AddColumnIfMissing("ActivationLog", "UserData2", "MEMO", "", true, connection, out error);
                isSuccess &= AddColumnIfMissing("ActivationLog", "UserData1", "MEMO", "", true, connection, out error);
            }
            catch (Exception ex)
            {
                QlmLicense.LogToFile(1, 10, nameof(UpdateDbVersion), ErrorHandler.Log(ex));
                isSuccess = false;
            }
            finally
            {
                if (connection != null)
                {
                    connection.Close();
                }
            }

            return isSuccess;
        }

        /// <summary>
        /// Adds a column to a table if the column does not exist yet
        /// </summary>
        /// <returns></returns>
        private bool AddColumnIfMissing(string tableName, string columnName, string columnType, string defaultValue, bool allowNull, DbConnection connection, out string errorMessage)
        {
            bool isSuccess = false;
            errorMessage = string.Empty;
            // If the existence check fails to find the column, an add is attempted. errorMessage
            // carries an informational text on success and the AddColumn error text on failure.
            if (!ColumnExists(connection, tableName, columnName, ref errorMessage))
            {
                isSuccess = AddColumn(connection, tableName, columnName, columnType, defaultValue, string.Empty, allowNull, ref errorMessage);
                if (isSuccess)
                {
                    errorMessage = string.Format("Column {0}.{1} was added.", tableName, columnName);
                }
            }
            else
            {
                errorMessage = string.Format("Column {0}.{1} already exists.", tableName, columnName);
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Removes the expired nodes and returns the number of released nodes.
        /// </summary>
        /// <returns></returns>
        private int CountReleasedNodes()
        {
            qlmFloatingDataSet.ActivationLogDataTable dt = null;
            DateTime loginTime;
            TimeSpan diff;
            bool hasExpired;
            // Starts at -1 and is replaced only when at least one node is deleted, so "none
            // released" returns -1 rather than 0.
            int retVal = -1;

            if (dbInitialized == false)
            {
                return 0;
            }

            // The caller's logging setting is saved and restored in the finally block, so the
            // override lasts only for this call.
            bool suppressLogging = SuppressLogging;
            SuppressLogging = false; // Always set to false so that logging is done always

            try
            {
                List<string> nodesToDelete = new List<string>();
                dt = GetActivationLogAdapter(this).GetActivationLog();
                if (dt.Count > 0)
                {
                    foreach (qlmFloatingDataSet.ActivationLogRow row in dt)
                    {
                        loginTime = row.LoginTime;
                        diff = DateTime.Now - loginTime;
                        hasExpired = false;
                        // A node expires when ExpirationDuration is not -1 and more minutes than
                        // that have passed since login. For example, a duration of 60 and a login
                        // 90 minutes ago expires the node.
                        if (ExpirationDuration != -1 && diff.TotalMinutes > ExpirationDuration)
                        {
                            nodesToDelete.Add(row.NodeName);
                            hasExpired = true;
                        }

                        // An online-expired node is not checked again. An offline node expires
                        // once the seconds since OfflineModeLastDate reach
                        // OfflineModeDurationRemaining; for example, 7200 seconds elapsed against
                        // 3600 remaining expires it.
                        if (hasExpired == false && row.OfflineMode)
                        {
                            TimeSpan offlineDiff = DateTime.Now - row.OfflineModeLastDate;
                            if (offlineDiff.TotalSeconds >= row.OfflineModeDurationRemaining)
                            {
                                nodesToDelete.Add(row.NodeName);
                                hasExpired = true;
                            }
                        }
                    }
                }

                // Deletion happens after the scan finishes, so the rows are not removed while the
                // table is being iterated.
                if (nodesToDelete.Count > 0)
                {
                    retVal = nodesToDelete.Count;
                    DeleteExpiredActivationLogInfo(nodesToDelete);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogToFile(1, 20, nameof(CountReleasedNodes), ErrorHandler.Log(ex));
                // The error is logged and rethrown, so it propagates out of
                // ActivateFloatingLicense.
                throw;
            }
            finally
            {
                SuppressLogging = suppressLogging;
            }

            return retVal;
        }

        /// <summary>
        /// Deletes the expired activation log
        /// </summary>
        /// <param name="nodesToDelete"></param>
        /// <returns></returns>
        private bool DeleteExpiredActivationLogInfo(List<string> nodesToDelete)
        {
            bool isSuccess = false;
            if (dbInitialized == false)
            {
                return false;
            }

            try
            {
                var logAdapter = GetActivationLogAdapter(this);
                // Deletes each listed node's log rows one by one through a single adapter. Any
                // failure is logged and rethrown, so later names in the list are not deleted.
                foreach (string nodeName in nodesToDelete)
                {
                    logAdapter.DeleteNodeActivation(nodeName);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogToFile(1, 25, nameof(DeleteExpiredActivationLogInfo), ErrorHandler.Log(ex));
                throw;
            }

            return isSuccess;
        }
    }
}
