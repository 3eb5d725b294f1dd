/*
 * Manages floating licenses kept in a database through two tables: a DbInfo record holding the
 * registered activation key, computer key, computer ID, database path and versions, and an
 * ActivationLog with one row per activated node. A constructor sets the license validator, node
 * name and, in some overloads, the provider and database. InitializeDb then normalizes and checks
 * the path, keeps the protected password, loads any stored license into the instance fields,
 * purges expired activations and can register the database. Activate, release, query and
 * offline-mode methods all work on the ActivationLog row found by node name. Connections come from
 * DbConnectionFactory.Create(this), which is handed this instance with its provider, dbPath and
 * _pwd. Many methods first check InstanceHolder410.IsAvailable() and return an empty or failing
 * result when it is false.
 */
using QlmLicenseLib.qlmFloatingDataSetTableAdapters;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Runtime.Versioning;
using System.Security;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposes the class to COM under a fixed ProgId and Guid, and ToolboxItem(false) keeps it out
    /// of the designer toolbox.
    /// </summary>
    [System.Runtime.InteropServices.ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
    [System.Runtime.InteropServices.Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmFloatingLicenseMgrDb : QlmFloatingBase
    {
        /// <summary>
        /// nameof keeps this constant equal to the class name if the class is renamed.
        /// </summary>
        const string sourceFile = nameof(QlmFloatingLicenseMgrDb);
        /// <summary>
        /// Node identity used for ActivationLog lookups when no node name is passed in, as in
        /// GetClientNodeInfo and SetOfflineModeEx. It stays empty until a constructor, NodeName or
        /// SetFloatingNodeName assigns it.
        /// </summary>
        string _nodeName = string.Empty;
        /// <summary>
        /// Database password held as a SecureString, starting out empty. It is replaced by the
        /// settings-file constructor and by InitializeDb, and it is revealed only when
        /// GetDbConnection builds a connection string.
        /// </summary>
        SecureString _pwd = SecureStringFactory.Create();
        #region Constructor
        /// <summary>
        /// With no arguments, both computerName and _nodeName take the machine name, so the node is
        /// identified by the computer itself. The validator is built from fresh license options
        /// with older versions allowed and the major and minor version read from this instance.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb()
            : base()
        {
            computerName = SelfHolder516.GetMachineName();
            this._nodeName = SelfHolder516.GetMachineName();
            licenseValidator = ValidatorFactory.Create(ValidatorOptionsFactory.CreateLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidatorContextFactory.GetMajorVersion(this), ValidatorLoggerFactory.GetMinorVersion(this));
            InstantiationLogger.Log(this);
        }

        public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
            : base()
        {
            // Unlike the (string, QlmLicense) overload, this one builds the validator with
            // ValidatorBuilder.FromLicense rather than with explicit version handling, so the
            // argument order decides which path is taken.
            licenseValidator = ValidatorBuilder.FromLicense(license, false);
            computerName = SelfHolder516.GetMachineName();
            _nodeName = nodeName;
            InstantiationLogger.Log(this);
        }

        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
            : base()
        {
            // Wraps the given license with AllowOlderVersion handling and this instance's major
            // and minor version, the same way the parameterless constructor does.
            licenseValidator = ValidatorFactory.Create(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, ValidatorContextFactory.GetMajorVersion(this), ValidatorLoggerFactory.GetMinorVersion(this));
            computerName = SelfHolder516.GetMachineName();
            _nodeName = nodeName;
            InstantiationLogger.Log(this);
        }
        /// <summary>
        /// Provide additional parameters that are normally required when initializing
        /// floating database. For example, settingsFile or access password
        /// </summary>
        /// <param name="settingsFile"></param>
        /// <param name="nodeName"></param>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName)
            : base()
        {
            // Starts from the license in user settings, then applies the settings file at the
            // normalized path on top of it, so the password and validator below reflect that file.
            var l = LicenseLoader.LoadFromUserSettings(true);

            LicenseHostSetter.LoadSettingsFile(l, PathNormalizer.Normalize(settingsFile));

            // A non-blank access password in the settings is decoded into _pwd. The empty catch
            // means a decode failure leaves _pwd as the empty SecureString from the field
            // initializer, and construction goes on.
            if (!KeyFormatValidator.IsBlank(AccessPasswordReader.Get(l)))
            {
                try
                {
                    _pwd = PasswordDecoder.ToSecurePassword(this, AccessPasswordReader.Get(l));
                }
                catch { }
            }

            // This overload stores no database path, so InitializeDb must still be called before
            // any database method can connect.
            licenseValidator = ValidatorBuilder.FromLicense(l, false);
            _nodeName = nodeName;
            InstantiationLogger.Log(this);
        }
        /// <summary>
        /// Provide additional parameters that are normally required when initializing
        /// floating database. For example, settingsFile or access password
        /// </summary>
        /// <param name="dbPath"></param>
        /// <param name="dbPassword"></param>
        /// <param name="dbProvider"></param>
        /// <param name="settingsFile"></param>
        /// <param name="nodeName"></param>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, string settingsFile, string nodeName)
            : base()
        {
            // Same settings loading as the previous overload, but here it also fixes the password
            // that is passed to database initialization.
            var l = LicenseLoader.LoadFromUserSettings(true);

            LicenseHostSetter.LoadSettingsFile(l, PathNormalizer.Normalize(settingsFile));

            // A non-blank access password from the settings file replaces the dbPassword argument.
            // The caller's value is used only when the settings carry none.
            if (!KeyFormatValidator.IsBlank(AccessPasswordReader.Get(l)))
            {
                dbPassword = AccessPasswordReader.Get(l);
            }

            licenseValidator = ValidatorBuilder.FromLicense(l, false);
            // The provider is assigned before initialization because DbType and GetDbConnection
            // both derive their behaviour from the provider string.
            ProviderSetter.Set(this, dbProvider);
            _nodeName = nodeName;

            // Initialization runs only when InstanceHolder410.IsAvailable() is true, and it passes
            // registerDb false, so no DbInfo row is created here. The result and error message are
            // discarded, so a failed initialization does not stop construction.
            if (InstanceHolder410.IsAvailable())
            {
                DatabaseConfigurator.Initialize(this, dbPath, dbPassword, false, out _, out _);
            }

            InstantiationLogger.Log(this);
        }

        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName)
            : base()
        {
            // Unlike the settings-file overload, this one initializes the database
            // unconditionally, without the availability check, again with registerDb false and
            // discarded results.
            licenseValidator = ValidatorBuilder.FromLicense(license, false);
            _nodeName = nodeName;
            ProviderSetter.Set(this, dbProvider);
            DatabaseConfigurator.Initialize(this, dbPath, dbPassword, false, out _, out _);
            InstantiationLogger.Log(this);
        }

        #endregion Constructor

        /// <summary>
        /// Re-reads the machine name into computerName and writes the validator's license
        /// configuration with an empty second argument.
        /// </summary>
        private void RefreshComputerName()
        {
            computerName = SelfHolder516.GetMachineName();
            ConfigWriter.Write(ConfigProvider.GetLicense(licenseValidator), string.Empty);
        }

        /// <summary>
        /// Copies the string one character at a time into a new SecureString and seals it before
        /// returning. A null value throws an argument-null exception, and an empty string yields an
        /// empty sealed SecureString.
        /// </summary>
        private SecureString ToSecureString(string value)
        {
            if (value == null)
            {
                throw SelfHolder383.CreateArgumentNull(MessageKeys.Resolve(62987));
            }
            var secure = SecureStringFactory.Create();
            var text = value;
            for (int i = 0; i < SelfHolder385.Length(text); i++)
            {
                char c = KeyDecoder.CharAt(text, i);
                KeyBuilder.Append(secure, c);
            }
            SecureStringSealer.Seal(secure);
            return secure;
        }

        #region Properties
        /// <summary>
        /// The name of the computer to activate.
        /// </summary>
        /// <returns></returns>
        public override string NodeName { get => _nodeName; set => _nodeName = value; }
        /// <summary>
        /// Returns the same field as NodeName, so the property and the Get/Set pair always agree.
        /// </summary>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }
        /// <summary>
        /// Gets or sets the underlying IQlmLicense object being used.
        /// </summary>
        /// <returns></returns>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // Only a concrete QlmLicense is accepted: any other IQlmLicense fails the cast.
                // The license is copied into the existing validator rather than replacing it.
                var l = (QlmLicense)value;
                LicenseCopier.Copy(licenseValidator, l);
            }
        }
        /// <summary>
        /// Specifies the name of license file that this object should use to open the database.
        /// </summary>
        /// <returns></returns>
        public override string SettingsFile
        {
            set
            {
                // Rebuilds the validator from the user-settings license with the given file
                // applied. Unlike the settings-file constructor, this setter leaves _pwd
                // unchanged.
                var l = LicenseLoader.LoadFromUserSettings(true);
                LicenseHostSetter.LoadSettingsFile(l, PathNormalizer.Normalize(value));
                licenseValidator = LicenseValidatorLoader.Load(l);
            }
        }
        /// <summary>
        /// The type of database used.
        /// </summary>
        /// <returns></returns>
        public override FloatingDbType DbType
        {
            get
            {
                FloatingDbType val;
                // Worked out again on each read: when the lower-cased provider contains the marker
                // resolved from key 3615 the type is DbMsAccess, and any other provider is treated
                // as DbSql.
                if (SelfHolder310.Contains(StringNormalizer.ToLower(ProviderReader.GetProvider(this)), MessageKeys.Resolve(3615)))
                {
                    val = FloatingDbType.DbMsAccess;
                }
                else
                {
                    val = FloatingDbType.DbSql;
                }
                return val;
            }
        }

        #endregion Properties

        #region Interface Methods
        /// <summary>
        /// Retrieve the original activation key used to activate license.
        /// </summary>
        /// <returns></returns>
        public override string GetActivationKey()
        {
            // Returns the activation key stored in the database, not the in-memory activationKey
            // field. An empty string is returned when the availability check fails or the stored
            // record cannot be read.
            if (!InstanceHolder410.IsAvailable())
            {
                return string.Empty;
            }
            var activationKey1 = string.Empty;
            if (ActivationKeyReader.Read(this, out _, out _, out string storedActivationKey, out _, out _, out _))
            {
                activationKey1 = storedActivationKey;
            }
            else
            {
                activationKey1 = string.Empty;
            }
            return activationKey1;
        }
        /// <summary>
        /// Initialize floating database.
        /// </summary>
        /// <param name="dbPath">Path to database.</param>
        /// <param name="dbPassword">Database access password.</param>
        /// <param name="registerDb">Specifies whether to store database information in the database. Clients must pass a false during subsequent calls.</param>
        /// <param name="licenseRegistered">Returns whether database license has been registered</param>
        /// <param name="errorMessage">Contains description of errors, if any.</param>
        /// <returns>Returns true if database has been successfully initialized.</returns>
        [SupportedOSPlatform("windows")]
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
        {
            // A blank path returns false at once with an empty errorMessage, so callers cannot
            // tell this case from other failures by the message.
            var val = false;
            errorMessage = string.Empty;
            licenseRegistered = false;
            if (KeyFormatValidator.IsBlank(dbPath))
            {
                return false;
            }
            try
            {
                var dbPath1 = PathNormalizer.Normalize(dbPath);
                // Only file databases are checked on disk. A missing or read-only file throws, the
                // catch below turns that into errorMessage and an event-log entry, and val stays
                // false.
                if (FileDbChecker.IsFileDatabase(this, dbPath1))
                {
                    if (!FileChecks.Exists(dbPath1))
                    {
                        throw SelfHolder271.CreateException(StringFormatter.Format(ResourceStrings.DbFileMissing(), dbPath1));
                    }
                    // Reads the file attributes and masks out the ReadOnly bit, so other
                    // attributes such as Archive do not affect the test.
                    var readOnly = (FileAttributeReader.GetAttributes(dbPath1) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                    if (readOnly)
                    {
                        throw SelfHolder271.CreateException(StringFormatter.Format(MessageTemplates.ReadOnlyDbFile(), dbPath1));
                    }
                }

                // The normalized path and protected password are stored on the instance before
                // DbDataReader2.Read(this, ...) is called with this instance.
                this.dbPath = dbPath1;

                _pwd = SelfHolder539.Protect(dbPassword);
                DbPathRecorder.Record(this, dbPath1);

                var found = DbDataReader2.Read(this, out _, out _, out string storedActivationKey, out string storedComputerKey, out string storedComputerID, out int storedMajorVersion, out int storedMinorVersion, out _);
                // A missing DbInfo record is an error only when registerDb is false, and the
                // message quotes the path as passed in, not the normalized one. When registering,
                // the code goes on so that the record can be inserted below.
                if (!found)
                {
                    if (!registerDb)
                    {
                        throw SelfHolder271.CreateException(MessageFormatter2.Format(DbInfoMessages.NotFound(), dbPath, ProviderReader.GetProvider(this)));
                    }
                }
                else
                {
                    // The stored values are taken over only when the stored activation key is
                    // non-blank. A record with a blank key leaves activationKey, computerKey,
                    // computerID and the versions as they were, and licenseRegistered false.
                    licenseRegistered = !KeyFormatValidator.IsBlank(storedActivationKey);
                    if (licenseRegistered)
                    {
                        activationKey = storedActivationKey;
                        computerKey = storedComputerKey;
                        computerID = storedComputerID;
                        majorVersion = storedMajorVersion;
                        minorVersion = storedMinorVersion;
                        // Pushes the stored major and minor versions into the validator so that
                        // later validation checks the license against the versions recorded in the
                        // database.
                        MajorVersionApplier.Apply(licenseValidator, majorVersion);
                        MinorVersionApplier.Apply(licenseValidator, minorVersion);
                    }
                }
                // Expired activations are purged on every initialization, before any registration,
                // whether or not registerDb is set.
                ExpiredActivationCleaner.Clean(this);
                if (registerDb)
                {
                    var adapter = DbInfoAdapterFactory.Create();
                    DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                    // A count of exactly 0 inserts a new DbInfo row with the path and current
                    // versions. Any other result, including a null count, only updates the stored
                    // path.
                    int? count = DbInfoScalarCounter.Count(adapter);
                    if (count == 0)
                    {
                        var num = DbInfoInserter.Insert(adapter, 0, MessageKeys.Resolve(3797), SelfHolder3532.Now(), string.Empty, string.Empty, string.Empty, dbPath1, ValidatorContextFactory.GetMajorVersion(this), ValidatorLoggerFactory.GetMinorVersion(this));
                        val = num > 0;
                    }
                    else
                    {
                        var num = DbInfoPathUpdater.Update(adapter, dbPath1);
                        val = num > 0;
                    }
                }
                else
                {
                    // Without registration, success means only that the path checks and the record
                    // read got through without an exception.
                    val = true;
                }
                if (val)
                {
                    // The initialized mark is set only on success, so a failed call leaves the
                    // instance unmarked.
                    DbInitFlagSetter.MarkInitialized(this);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and its message returned. val keeps whatever it held
                // when the exception was thrown.
                EventLogger.Log(1, 5, MessageKeys.Resolve(2548), ExceptionFormatter.GetMessage(ex));
                errorMessage = ExceptionFormatter.GetMessage(ex);
            }
            return val;
        }
        [SupportedOSPlatform("windows")]
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            // Inserts a DbInfo row when the table is empty, otherwise updates the key fields and
            // versions in place. Null arguments are stored as empty strings through OrEmpty.
            // Exceptions are not caught here, and the in-memory key fields are not changed.
            var adapter = DbInfoAdapterFactory.Create();
            DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
            var info = DbInfoReader.GetData(adapter);
            int num = 0;
            if (CollectionCounter.GetCount(RowCollectionAccessor.GetRows(info)) == 0)
            {
                // A new row also records the current dbPath and this instance's major and minor
                // version, alongside the keys.
                num = DbInfoInserter.Insert(adapter, 0, MessageKeys.Resolve(2593), SelfHolder3532.Now(),
                    SelfHolder340.OrEmpty(activationKey), SelfHolder340.OrEmpty(computerKey), SelfHolder340.OrEmpty(computerID),
                    SelfHolder340.OrEmpty(dbPath), ValidatorContextFactory.GetMajorVersion(this), ValidatorLoggerFactory.GetMinorVersion(this));
            }
            else
            {
                num = DbInfoLicenseUpdater.Update(adapter, SelfHolder340.OrEmpty(activationKey), SelfHolder340.OrEmpty(computerKey), SelfHolder340.OrEmpty(computerID),
                    ValidatorContextFactory.GetMajorVersion(this), ValidatorLoggerFactory.GetMinorVersion(this));
            }
            return num > 0;
        }
        [SupportedOSPlatform("windows")]
        public override bool UnregisterLicense()
        {
            // Clears the keys and sets both versions to -1. On an empty table it inserts a blank
            // row with those values instead, so a DbInfo row exists after either path.
            var adapter = DbInfoAdapterFactory.Create();
            DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
            var info = DbInfoReader.GetData(adapter);
            int num = 0;
            if (CollectionCounter.GetCount(RowCollectionAccessor.GetRows(info)) == 0)
            {
                num = DbInfoInserter.Insert(adapter, 0, MessageKeys.Resolve(2808), SelfHolder3532.Now(), string.Empty, string.Empty, string.Empty,
                    string.Empty, -1, -1);
            }
            else
            {
                num = DbInfoLicenseUpdater.Update(adapter, string.Empty, string.Empty, string.Empty, -1, -1);
                // The stored path is cleared only after the license update touched a row. The row
                // count of that path update is not used, so the result reflects only the license
                // update.
                if (num > 0)
                {
                    DbInfoPathUpdater.Update(adapter, string.Empty);
                }
            }

            return num > 0;
        }
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            QlmActivationStatus qlmActivationStatus;
            var utcNow = SelfHolder3532.Now();
            message = string.Empty;
            // Both this guard and a refusal from ActivationGate report DbNotFound, with
            // ActivationGate supplying the message in the second case.
            if (!InstanceHolder410.IsAvailable())
            {
                return QlmActivationStatus.DbNotFound;
            }
            if (!ActivationGate.CanActivate(this, out message))
            {
                return QlmActivationStatus.DbNotFound;
            }
            // Reads two license counts, value and value2, that drive the capacity test further
            // down. A failed read ends the call with InvalidLicense and the reader's message.
            if (!LicenseCountReader.Read(this, out int value, out int value2, out message))
            {
                return QlmActivationStatus.InvalidLicense;
            }
            var adapter = ActivationLogAdapterFactory.Create(this);
            var info = ActivationLogQuery.GetByNodeName(adapter, nodeName);
            // A node that already has a row is never inserted again. At most its row is refreshed,
            // and the result is always AlreadyActivated, with the message naming computerName
            // rather than nodeName.
            if (ActivationLogCounter.Count(info) > 0)
            {
                var row = (qlmFloatingDataSet.ActivationLogRow)DataRowFactory.GetRow(RowCollectionAccessor.GetRows(info), 0);
                if (row != null)
                {
                    var node = NodeInfoReader.FromRow(this, row);
                    // For a node marked offline, the row is reset to online and offline mode is
                    // cleared only when OfflineValidator.IsStillOffline returns true. Otherwise
                    // the row is left untouched.
                    if (ExpiryCalculator.IsMarkedOffline(node))
                    {
                        if (OfflineValidator.IsStillOffline(this, DurationProvider.GetOfflineDate(node), DurationLimitProvider.GetOfflineDuration(node), out int _, out string _))
                        {
                            OfflineModeSetter.Set(this, false, -1, out string _);
                            ActivationLogUpdater.Update(adapter, utcNow, false, DateTime.MinValue, -1, nodeName);
                        }
                    }
                    else
                    {
                        // An online node gets its access time set to now, with the offline flag,
                        // date (DateTime.MinValue) and duration (-1) reset.
                        ActivationLogUpdater.Update(adapter, utcNow, false, DateTime.MinValue, -1, nodeName);
                    }
                }
                qlmActivationStatus = QlmActivationStatus.AlreadyActivated;
                message = StringFormatter.Format(AlreadyActivatedMessage.Get(), computerName);
            }
            else
            {
                var num = 0;
                // Active nodes are counted only when value2 is at least value. For example, value
                // 5 and value2 3 give num 0 and 3 < 5, so the node is activated. Value 5 and
                // value2 5 with 2 active give 5 - 2 = 3 < 5, so it is activated. With 0 active, 5
                // - 0 < 5 fails and NoMoreLicenses is returned.
                if (value2 >= value)
                {
                    num = ActiveLicenseCounter.Count(this);
                }
                if (value2 - num < value)
                {
                    // The new row records computerName and nodeName with now as both timestamps,
                    // the value 1, an empty string, offline false and DateTime.MinValue. Success
                    // depends on at least one row being inserted.
                    var added = ActivationLogInserter.Insert(adapter, computerName, nodeName, utcNow, utcNow, 1, string.Empty, false, DateTime.MinValue) > 0;
                    if (added)
                    {
                        message = StringFormatter.Format(ActivatedMessage.Get(), computerName);
                        qlmActivationStatus = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        qlmActivationStatus = QlmActivationStatus.FailedToActivate;
                    }
                }
                else
                {
                    message = StringFormatter.Format(NoMoreLicensesMessage.Get(), value);
                    qlmActivationStatus = QlmActivationStatus.NoMoreLicenses;
                }
            }
            return qlmActivationStatus;
        }

        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            var flag = false;
            message = string.Empty;
            if (!InstanceHolder410.IsAvailable())
            {
                return false;
            }
            // Release is refused while the node is offline, returning false with a dedicated
            // message before touching the table.
            if (OfflineStatusReader.IsOffline(this, out bool _, out string _))
            {
                message = OfflineReleaseMessage.Get();
                return false;
            }
            try
            {
                var adapter = ActivationLogAdapterFactory.Create(this);
                // Deletes every ActivationLog row for the node, and success means at least one row
                // went. An exception becomes the returned message, and the result stays false.
                var num = ActivationLogDeleter.Delete(adapter, nodeName);
                flag = num > 0;
                if (flag)
                {
                    message = StringFormatter.Format(ReleasedMessage.Get(), computerName);
                }
                else
                {
                    message = StringFormatter.Format(NotReleasedMessage.Get(), computerName);
                }
            }
            catch (Exception ex)
            {
                message = MessageFormatter2.Format(ReleaseErrorMessage.Get(), computerName, ExceptionFormatter.GetMessage(ex));
            }
            return flag;
        }

        /// <summary>
        /// Uses the same two guards as ActivateFloatingLicense but only reads: it neither refreshes
        /// the access time nor touches offline fields. With no row it returns the initial
        /// NotActivated.
        /// </summary>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            QlmActivationStatus qlmActivationStatus = QlmActivationStatus.NotActivated;
            message = string.Empty;
            if (!InstanceHolder410.IsAvailable())
            {
                return QlmActivationStatus.DbNotFound;
            }
            if (!ActivationGate.CanActivate(this, out message))
            {
                return QlmActivationStatus.DbNotFound;
            }
            var adapter = ActivationLogAdapterFactory.Create(this);
            var info = ActivationLogQuery.GetByNodeName(adapter, nodeName);
            if (ActivationLogCounter.Count(info) > 0)
            {
                qlmActivationStatus = QlmActivationStatus.AlreadyActivated;
                message = StringFormatter.Format(AlreadyActivatedMessage.Get(), nodeName);
            }
            else
            {
                message = StringFormatter.Format(NotActivatedMessage.Get(), nodeName);
            }
            return qlmActivationStatus;
        }

        public override string GetActivatedLicenses(out string message)
        {
            message = string.Empty;
            var text = string.Empty;
            if (!InstanceHolder410.IsAvailable())
            {
                return string.Empty;
            }
            try
            {
                // Builds nested elements: one outer element, then one child per ActivationLog row.
                // Each child carries the node name, the activation date, the offline flag, the
                // offline date and the offline duration. An empty string is returned when there
                // are no rows.
                var adapter = ActivationLogAdapterFactory.Create(this);
                if (adapter != null)
                {
                    var info = ActivationLogReader.GetData(adapter);
                    if (info != null && CollectionCounter.GetCount(RowCollectionAccessor.GetRows(info)) > 0)
                    {
                        var writer = ServiceConnectionFactory.Create();
                        ConnectionHeaderSetter.BeginElement(writer, MessageKeys.Resolve(1479));
                        foreach (qlmFloatingDataSet.ActivationLogRow row in RowCollectionAccessor.GetRows(info))
                        {
                            ConnectionHeaderSetter.BeginElement(writer, MessageKeys.Resolve(7176));
                            ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(7171), SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(4735)))));

                            var dateTime = (DateTime)RowValueReader.GetValue(row, MessageKeys.Resolve(7633));
                            // Dates are formatted with one format key and the invariant culture,
                            // so the text does not change with the machine's regional settings.
                            ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(7633), DateFormatter.Format(ref dateTime, MessageKeys.Resolve(7203), CultureProvider.GetInvariant()));

                            if (!OfflineNullCheck.IsNull(row))
                            {
                                ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(4717), SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(4717))));
                            }
                            else
                            {
                                // A null offline flag is written as the fixed text resolved from
                                // key 4685, so every row carries the value.
                                ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(4717), MessageKeys.Resolve(4685));
                            }

                            if (!OfflineDateNullCheck.IsNull(row))
                            {
                                var dateTime2 = (DateTime)RowValueReader.GetValue(row, MessageKeys.Resolve(4785));
                                ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(4785), DateFormatter.Format(ref dateTime2, MessageKeys.Resolve(7203), CultureProvider.GetInvariant()));
                            }
                            else
                            {
                                // A null offline date is written as DateTime.MinValue in the same
                                // format, so the date value always has the same shape whether or
                                // not a date is stored.
                                var minValue = DateTime.MinValue;
                                ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(4785), DateFormatter.Format(ref minValue, MessageKeys.Resolve(7203), CultureProvider.GetInvariant()));
                            }

                            if (!OfflineDurationNullCheck.IsNull(row))
                            {
                                var value = (int)RowValueReader.GetValue(row, MessageKeys.Resolve(4857));
                                ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(4857), IntFormatter.Format(ref value));
                            }
                            else
                            {
                                // A null offline duration is written as the fixed text resolved
                                // from key 4841 instead of a number.
                                ConnectionParameterSetter.AddValue(writer, MessageKeys.Resolve(4857), MessageKeys.Resolve(4841));
                            }
                            ConnectionCloser.EndElement(writer);
                        }
                        ConnectionCloser.EndElement(writer);
                        text = ConnectionResponseReader.GetText(writer);
                    }
                }
                else
                {
                    // The not-found message is produced only when the adapter factory returns
                    // null. An empty table yields empty text with no message.
                    message = MessageFormatter2.Format(DbInfoMessages.NotFound(), dbPath, ProviderReader.GetProvider(this));
                }
            }
            catch (Exception ex)
            {
                message = ExceptionFormatter.GetMessage(ex);
                EventLogger.Log(4, 40, MessageKeys.Resolve(11686), ExceptionFormatter.GetMessage(ex));
            }
            return text;
        }
        public override bool IsDbFileValid(string dbFile)
        {
            // Decides by file extension alone, comparing case-insensitively against two accepted
            // extensions. The file does not need to exist.
            var flag = SelfHolder542.Compare(SelfHolder163.GetExtension(dbFile), MessageKeys.Resolve(11994), true) == 0;
            var result = flag || SelfHolder542.Compare(SelfHolder163.GetExtension(dbFile), MessageKeys.Resolve(11997), true) == 0;
            return result;
        }
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            bool val = false;
            errorMessage = string.Empty;
            wasOffline = false;
            try
            {
                // The result is true when StatusChecker already reports offline. Otherwise the
                // node's ActivationLog row is examined, and wasOffline comes only from
                // StatusChecker.
                var flag = StatusChecker.IsOffline(this, out wasOffline, out errorMessage);
                if (flag)
                {
                    val = true;
                }
                else
                {
                    NodeInfo clientNodeInfo = ClientNodeReader.GetClientNode(this);
                    if (clientNodeInfo != null)
                    {
                        // For a row marked offline, the result is the negation of
                        // OfflineValidator.IsStillOffline. A row not marked offline, or no row at
                        // all, gives false.
                        if (ExpiryCalculator.IsMarkedOffline(clientNodeInfo))
                        {
                            val = !OfflineValidator.IsStillOffline(this, DurationProvider.GetOfflineDate(clientNodeInfo), DurationLimitProvider.GetOfflineDuration(clientNodeInfo), out int _, out errorMessage);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Exceptions are swallowed, so any failure reports not offline, and errorMessage keeps
            // whatever had been assigned before the exception.
            return val;
        }

        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Delegates using the longest offline duration the validator's license allows.
            var result = OfflineModeController.SetOfflineMode(this, offline, OfflineDurationLimit.GetMaximum(ConfigProvider.GetLicense(licenseValidator)), out errorMessage);
            return result;
        }

        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            var result = false;
            errorMessage = string.Empty;
            if (!InstanceHolder410.IsAvailable())
            {
                return false;
            }
            try
            {
                // Requests longer than the license maximum are cut down to it. For example, a
                // maximum of 7 and a request of 30 give 7, while 5 stays 5. No lower bound is
                // applied.
                if (offlineDuration > OfflineDurationLimit.GetMaximum(ConfigProvider.GetLicense(licenseValidator)))
                {
                    offlineDuration = OfflineDurationLimit.GetMaximum(ConfigProvider.GetLicense(licenseValidator));
                }
                // The ActivationLog row for _nodeName is updated with the flag, the current time
                // and the duration only after OfflineModeSetter succeeds. The result then depends
                // on that row existing.
                if (OfflineModeSetter.Set(this, offline, offlineDuration, out errorMessage))
                {
                    var adapter = ActivationLogAdapterFactory.Create(this);
                    var num = ActivationLogOfflineUpdater.Update(adapter, offline, SelfHolder3532.Now(), offlineDuration, _nodeName);
                    result = num > 0;
                }
            }
            catch (Exception ex)
            {
                // Joins the exception text onto any message OfflineModeSetter already produced
                // instead of replacing it.
                errorMessage = StringJoiner.Join(errorMessage, ExceptionFormatter.GetMessage(ex));
            }
            return result;
        }

        [SupportedOSPlatform("windows")]
        public override bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = string.Empty;
            var flag = false;
            try
            {
                var adapter = DbInfoAdapterFactory.Create();
                DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                // Only the first DbInfo server-data row is read. A null user-data column returns
                // false with no error message, while a missing row gives the message resolved from
                // key 10575.
                var info = DbInfoQuery.GetServerData(adapter);
                if (info != null && CollectionCounter.GetCount(RowCollectionAccessor.GetRows(info)) > 0)
                {
                    var row = (qlmFloatingDataSet.DbInfoRow)DataRowFactory.GetRow(RowCollectionAccessor.GetRows(info), 0);
                    if (!UserDataNullCheck.IsNull(row))
                    {
                        // Stored user data is decoded with KeyDecoder, the counterpart of
                        // UserDataEncoder used by SetUserData1.
                        userData1 = global::KeyDecoder.Decode(this, UserDataReader.Get(row));
                        flag = true;
                    }
                }
                else
                {
                    errorMsg = MessageKeys.Resolve(10575);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionFormatter.GetMessage(ex);
            }
            return flag;
        }

        [SupportedOSPlatform("windows")]
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            var flag = false;
            try
            {
                var adapter = DbInfoAdapterFactory.Create();
                DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                // Stores the encoded value together with the current time. Zero rows updated, for
                // example on an empty DbInfo table, gives false and an error message rather than
                // an insert.
                var num = DbInfoUserDataUpdater.Update(adapter, UserDataEncoder.Encode(this, userData1), SelfHolder3532.Now());
                if (num > 0)
                {
                    flag = true;
                }
                else
                {
                    errorMsg = MessageKeys.Resolve(10347);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionFormatter.GetMessage(ex);
            }
            return flag;
        }

        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = string.Empty;
            var flag = false;
            try
            {
                // Builds and connects the ActivationLog adapter directly, the same way
                // GetActivationLogTableAdapter does. It reads only the first row for the node, and
                // a null column returns false without a message.
                var adapter = ActivationLogAdapterCreator.Create();
                ActivationLogAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                var info = ActivationLogQuery.GetByNodeName(adapter, nodeName);
                if (info != null && CollectionCounter.GetCount(RowCollectionAccessor.GetRows(info)) > 0)
                {
                    var row = (qlmFloatingDataSet.ActivationLogRow)DataRowFactory.GetRow(RowCollectionAccessor.GetRows(info), 0);
                    if (!NodeUserDataNullCheck.IsNull(row))
                    {
                        userData1 = global::KeyDecoder.Decode(this, NodeUserDataReader.Get(row));
                        flag = true;
                    }
                }
                else
                {
                    errorMsg = MessageKeys.Resolve(10312);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionFormatter.GetMessage(ex);
            }
            return flag;
        }

        [SupportedOSPlatform("windows")]
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            var flag = false;
            try
            {
                var adapter = ActivationLogAdapterCreator.Create();
                ActivationLogAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                // Updates only an existing row for the node. A node that was never activated
                // updates zero rows and gets the error resolved from key 11115.
                var num = NodeUserDataUpdater.Update(adapter, UserDataEncoder.Encode(this, userData1), nodeName);
                if (num > 0)
                {
                    flag = true;
                }
                else
                {
                    errorMsg = MessageKeys.Resolve(11115);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionFormatter.GetMessage(ex);
            }
            return flag;
        }
        #endregion Interface Methods

        #region Public Methods

        [SupportedOSPlatform("windows")]
        private OleDbConnection GetDbConnection()
        {
            // Chooses between two connection-string templates depending on whether the lower-cased
            // provider contains the marker from key 8545. Each template is filled with the
            // provider, dbPath and the revealed password. The log entry records only the provider
            // and path. The connection is returned unopened.
            var oleDbConnection = OleDbConnectionFactory.Create();
            var flag = SelfHolder310.Contains(StringNormalizer.ToLower(ProviderReader.GetProvider(this)), MessageKeys.Resolve(8545));
            if (flag)
            {
                ConnectionStringSetter.Set(oleDbConnection, SelfHolder211.Format(MessageKeys.Resolve(8289), ProviderReader.GetProvider(this), dbPath, PasswordEncoder.Reveal(_pwd)));
                EventLogger.Log(4, 30, MessageKeys.Resolve(8616), MessageFormatter2.Format(MessageKeys.Resolve(8234), ProviderReader.GetProvider(this), dbPath));
            }
            else
            {
                ConnectionStringSetter.Set(oleDbConnection, SelfHolder211.Format(MessageKeys.Resolve(8361), ProviderReader.GetProvider(this), dbPath, PasswordEncoder.Reveal(_pwd)));
                EventLogger.Log(4, 35, MessageKeys.Resolve(8616), MessageFormatter2.Format(MessageKeys.Resolve(8234), ProviderReader.GetProvider(this), dbPath));
            }

            return oleDbConnection;
        }
        [SupportedOSPlatform("windows")]
        public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out string _errorMessage)
        {
            // Same read as GetDbDataEx1's role but through DbDataReader2, discarding the major and
            // minor version outputs.
            return DbDataReader2.Read(this, out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out _, out _, out _errorMessage);
        }

        [SupportedOSPlatform("windows")]
        public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey, out string _computerKey, out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage)
        {
            var flag = false;
            _dbPathInDb = string.Empty;
            _dbDecryptedPathInDb = string.Empty;
            _activationKey = string.Empty;
            _computerKey = string.Empty;
            _computerID = string.Empty;
            _errorMessage = string.Empty;
            // Versions default to -1 so a caller can tell a null or absent version column from a
            // real value.
            _majorVersion = -1;
            _minorVersion = -1;
            try
            {
                var adapter = DbInfoAdapterFactory.Create();
                DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                var info = DbInfoReader.GetData(adapter);
                // Returns true whenever the table has a row, even if the first row is not a
                // DbInfoRow. Version columns are read only when not null.
                if (DbInfoRowCounter.Count(info) > 0)
                {
                    var row = (qlmFloatingDataSet.DbInfoRow)DataRowFactory.GetRow(RowCollectionAccessor.GetRows(info), 0);
                    if (row != null)
                    {
                        _activationKey = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(14806))));
                        _computerKey = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(14753))));
                        _computerID = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(14844))));
                        if (!MajorVersionNullCheck.IsNull(row))
                        {
                            _majorVersion = (int)RowValueReader.GetValue(row, MessageKeys.Resolve(14784));
                        }
                        if (!MinorVersionNullCheck.IsNull(row))
                        {
                            _minorVersion = (int)RowValueReader.GetValue(row, MessageKeys.Resolve(14365));
                        }
                        // The stored path is returned unchanged in both path outputs.
                        var dbPath = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(17299))));
                        _dbPathInDb = dbPath;
                        _dbDecryptedPathInDb = dbPath;
                    }
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 10, MessageKeys.Resolve(17285), ExceptionFormatter.GetMessage(ex));
                _errorMessage = ExceptionFormatter.GetMessage(ex);
            }
            return flag;
        }

        /// <summary>
        /// For file databases whose extension matches key 24041, the first provider is tried and
        /// kept if it connects. Otherwise the provider falls back to the second one and is probed
        /// again. Non-file databases get a third provider with no probe, and the method returns
        /// false.
        /// </summary>
        private bool DetectProvider(string dbPath)
        {
            var result = false;
            if (!InstanceHolder410.IsAvailable())
            {
                return false;
            }
            if (FileDbChecker.IsFileDatabase(this, dbPath))
            {
                var extension = StringNormalizer.ToLower(SelfHolder163.GetExtension(dbPath));
                if (SelfHolder317.AreEqual(extension, MessageKeys.Resolve(24041)))
                {
                    ProviderSetter.Set(this, MessageKeys.Resolve(23546));
                    if (ProviderProbe.CanConnect(this, ProviderReader.GetProvider(this)))
                    {
                        return true;
                    }
                }
                // The fallback provider stays assigned even when its probe fails, so a false
                // result still changes the provider.
                ProviderSetter.Set(this, MessageKeys.Resolve(23522));
                if (ProviderProbe.CanConnect(this, ProviderReader.GetProvider(this)))
                {
                    result = true;
                }
            }
            else
            {
                ProviderSetter.Set(this, MessageKeys.Resolve(23497));
            }
            return result;
        }

        /// <summary>
        /// Tries a full DbInfo read with an adapter disposed by the using block. Only an exception
        /// whose HResult is -2146233079 makes the result false. Any other exception still returns
        /// true.
        /// </summary>
        [SupportedOSPlatform("windows")]
        bool CanReadDbInfo(string dbPath)
        {
            var result = true;
            try
            {
                using (var adapter = DbInfoAdapterFactory.Create())
                {
                    DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                    DbInfoReader.GetData(adapter);
                }
            }
            catch (Exception ex)
            {
                int num = ExceptionHelper.GetHResult(ex);
                if (num == -2146233079)
                {
                    result = false;
                }
            }
            return result;
        }

        [SupportedOSPlatform("windows")]
        bool LoadDbInfo(out string errorMessage)
        {
            bool result = false;
            errorMessage = string.Empty;
            try
            {
                var adapter = DbInfoAdapterFactory.Create();
                DbInfoAdapterConnector.Attach(adapter, DbConnectionFactory.Create(this));
                var info = DbInfoReader.GetData(adapter);
                if (DbInfoRowCounter.Count(info) > 0)
                {
                    var row = (qlmFloatingDataSet.DbInfoRow)DataRowFactory.GetRow(RowCollectionAccessor.GetRows(info), 0);
                    if (row != null)
                    {
                        // The keys and computer ID are copied into the instance fields before the
                        // path check, so they change even when the method returns false.
                        activationKey = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(23213))));
                        computerKey = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(23113))));
                        computerID = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(20786))));
                        var storedDbPath = SelfHolder340.OrEmpty(SelfHolder0302.ToText(RowValueReader.GetValue(row, MessageKeys.Resolve(23220))));
                        // A blank stored path is an error. A path equal to dbPath, compared
                        // case-insensitively, succeeds. Any other path yields an error with the
                        // stored path appended.
                        if (KeyFormatValidator.IsBlank(storedDbPath))
                        {
                            errorMessage = MessageKeys.Resolve(20783);
                        }
                        else if (SelfHolder542.Compare(storedDbPath, dbPath, true) == 0)
                        {
                            result = true;
                        }
                        else
                        {
                            errorMessage = StringJoiner.Join(MessageKeys.Resolve(20863), storedDbPath);
                        }
                    }
                    else
                    {
                        errorMessage = MessageKeys.Resolve(20879);
                    }
                }
                else
                {
                    errorMessage = MessageKeys.Resolve(27731);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ExceptionFormatter.GetMessage(ex);
            }
            return result;
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Maps a row to a NodeInfo, copying each nullable column only when it is not null. A null
        /// row returns null. The empty catch means a failure part-way returns a partly filled
        /// NodeInfo rather than null.
        /// </summary>
        NodeInfo GetNode(qlmFloatingDataSet.ActivationLogRow theRow)
        {
            NodeInfo result = null;
            if (theRow != null)
            {
                try
                {
                    result = NodeInfoFactory.Create();
                    NodeInfoStringWriter.SetNodeName(result, NodeNameReader.Get(theRow));
                    if (!LastAccessNullCheck.IsNull(theRow))
                    {
                        NodeLastAccessWriter.Set(result, LastAccessReader.Get(theRow));
                    }
                    if (!ActivatedNullCheck.IsNull(theRow))
                    {
                        NodeActivatedWriter.Set(result, ActivatedReader.Get(theRow));
                    }
                    if (!OfflineNullCheck.IsNull(theRow))
                    {
                        NodeInfoBoolWriter.SetOffline(result, OfflineReader.Get(theRow));
                    }
                    if (!OfflineDateNullCheck.IsNull(theRow))
                    {
                        LicenseDateWriter.SetOfflineDate(result, OfflineDateReader.Get(theRow));
                    }
                    if (!OfflineDurationNullCheck.IsNull(theRow))
                    {
                        NodeInfoIntWriter.SetOfflineDuration(result, OfflineDurationReader.Get(theRow));
                    }
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up the row for _nodeName. The result is null when the availability check fails,
        /// when no row matches or when any exception occurs.
        /// </summary>
        NodeInfo GetClientNodeInfo()
        {
            NodeInfo result = null;
            if (!InstanceHolder410.IsAvailable())
            {
                return null;
            }
            try
            {
                var adapter = ActivationLogAdapterFactory.Create(this);
                var info = ActivationLogQuery.GetByNodeName(adapter, _nodeName);
                if (ActivationLogCounter.Count(info) > 0)
                {
                    var row = (qlmFloatingDataSet.ActivationLogRow)DataRowFactory.GetRow(RowCollectionAccessor.GetRows(info), 0);
                    result = NodeInfoReader.FromRow(this, row);
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            var result = false;
            errorMsg = string.Empty;
            numActiveLicenses = 0;
            totalNumLicenses = 0;
            if (!InstanceHolder410.IsAvailable())
            {
                errorMsg = ResourceSource.LicenseMissing();
                return false;
            }
            // Requires an in-memory activation key, such as the one InitializeDb or LoadDbInfo
            // loads. A blank key reports the same license-missing message as the availability
            // check.
            if (KeyFormatValidator.IsBlank(activationKey))
            {
                errorMsg = ResourceSource.LicenseMissing();
                return false;
            }
            // On a valid key, the total comes from the validator's license and the active count
            // from the ActivationLog adapter. On failure both outputs stay 0.
            var valid = LicenseRequester.Validate(licenseValidator, activationKey, computerKey, computerID, out bool _, out errorMsg);
            if (valid)
            {
                totalNumLicenses = ComputerKeyFormatter.GetNumLicenses(ConfigProvider.GetLicense(licenseValidator));
                var adapter = ActivationLogAdapterFactory.Create(this);
                numActiveLicenses = (int)ActiveNodeCounter.Count(adapter);
                result = true;
            }
            return result;
        }

        [SupportedOSPlatform("windows")]
        ActivationLogTableAdapter GetActivationLogTableAdapter()
        {
            // The adapter is bound to a freshly created connection, and the caller is responsible
            // for it.
            var activationLogTableAdapter = ActivationLogAdapterCreator.Create();
            ActivationLogAdapterConnector.Attach(activationLogTableAdapter, DbConnectionFactory.Create(this));
            return activationLogTableAdapter;
        }

        bool IsSupportedDatabase(string dbPath)
        {
            // Counts as supported when the provider contains the marker from key 27858. Failing
            // that, it counts when the path is non-blank, the file exists and its lower-cased
            // extension matches one of two keys.
            var result = SelfHolder310.Contains(StringNormalizer.ToLower(ProviderReader.GetProvider(this)), MessageKeys.Resolve(27858));
            if (!result && !KeyFormatValidator.IsBlank(dbPath) && FileChecks.Exists(dbPath))
            {
                var extension = StringNormalizer.ToLower(SelfHolder163.GetExtension(dbPath));
                if (SelfHolder223.Matches(extension, MessageKeys.Resolve(28459)) || SelfHolder223.Matches(extension, MessageKeys.Resolve(28501)))
                {
                    result = true;
                }
            }
            return result;
        }

        bool HasProviderMarker()
        {
            return SelfHolder310.Contains(StringNormalizer.ToLower(ProviderReader.GetProvider(this)), MessageKeys.Resolve(28279));
        }

        [SupportedOSPlatform("windows")]
        bool UpgradeDbSchema()
        {
            var result = true;
            DbConnection connection = null;
            try
            {
                var oleDbConnection = DbConnectionFactory.Create(this);
                connection = GenericConnectionFactory.Create(ConnectionStringReader.Get(oleDbConnection));
                if (connection != null)
                {
                    ConnectionOpener.Open(connection);
                }
                if (FileDbChecker.IsFileDatabase(this, string.Empty))
                {
                    DiagnosticTrace.Write(MessageKeys.Resolve(28346));
                }
                else
                {
                    DiagnosticTrace.Write(MessageKeys.Resolve(26646));
                }
                string message = string.Empty;
                // Each result is combined with &=, so one failure makes the overall result false
                // while the remaining columns are still attempted. message is overwritten on each
                // call, so only the last one is kept.
                result &= ColumnUpgrader.Ensure(this, MessageKeys.Resolve(31207), MessageKeys.Resolve(101757), MessageKeys.Resolve(101749), MessageKeys.Resolve(101737), true, connection, out message);
                result &= ColumnUpgrader.Ensure(this, MessageKeys.Resolve(31207), MessageKeys.Resolve(30629), MessageKeys.Resolve(30600), "", true, connection, out message);
                result &= ColumnUpgrader.Ensure(this, MessageKeys.Resolve(31207), MessageKeys.Resolve(30482), MessageKeys.Resolve(30554), "", true, connection, out message);
                result &= ColumnUpgrader.Ensure(this, MessageKeys.Resolve(26634), MessageKeys.Resolve(25987), MessageKeys.Resolve(31203), "", true, connection, out message);
                result &= ColumnUpgrader.Ensure(this, MessageKeys.Resolve(26634), MessageKeys.Resolve(101743), MessageKeys.Resolve(31203), "", true, connection, out message);
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 10, MessageKeys.Resolve(101760), ExceptionFormatter.GetMessage(ex));
                result = false;
            }
            finally
            {
                // The finally block releases the connection even when opening or a column step
                // throws.
                if (connection != null)
                {
                    ConnectionReleaser.Release(connection);
                }
            }
            return result;
        }

        bool AddColumnIfMissing(string tableName, string columnName, string columnType, string defaultValue, bool allowNull, DbConnection connection, out string message)
        {
            var result = false;
            message = string.Empty;
            // Any false from ColumnInspector.Exists, whatever its cause, leads to an add attempt.
            // An existing column counts as success with its own message, and a failed add keeps
            // the message from ColumnCreator.
            if (!ColumnInspector.Exists(connection, tableName, columnName, out message))
            {
                result = ColumnCreator.Add(connection, tableName, columnName, columnType, defaultValue, string.Empty, allowNull, out message);
                if (result)
                {
                    message = MessageFormatter2.Format(MessageKeys.Resolve(101461), tableName, columnName);
                }
            }
            else
            {
                message = MessageFormatter2.Format(MessageKeys.Resolve(101523), tableName, columnName);
                result = true;
            }
            return result;
        }

        int DeleteExpiredActivations()
        {
            // Returns 0 when the availability check fails, -1 when nothing expired, and otherwise
            // the number of node names passed on for removal.
            var result = -1;
            if (!InstanceHolder410.IsAvailable())
            {
                return 0;
            }
            // The error mode is switched off during the scan and put back in finally, including
            // when the exception is rethrown.
            var previousMode = ErrorModeReader.Get(this);
            ErrorModeWriter.Set(this, false);
            try
            {
                try
                {
                    var expiredNodes = SelfHolder295.CreateList();
                    var adapter = ActivationLogAdapterFactory.Create(this);
                    var info = ActivationLogReader.GetData(adapter);
                    if (ActivationLogCounter.Count(info) > 0)
                    {
                        foreach (qlmFloatingDataSet.ActivationLogRow row in RowCollectionAccessor.GetRows(info))
                        {
                            var lastAccess = LastAccessReader.Get(row);
                            var sinceLastAccess = DateDifferenceCalculator.Subtract(SelfHolder3532.Now(), lastAccess);
                            var removed = false;
                            bool expired;
                            // An interval of -1 turns off expiry by last access. Otherwise a row
                            // expires when the time elapsed since last access, in the units
                            // ElapsedReader returns, exceeds the interval. For example, an
                            // interval of 10 and 15 elapsed expire the row, while 10 elapsed does
                            // not.
                            if (HeartbeatSettings.GetInterval(this) == -1)
                            {
                                expired = false;
                            }
                            else
                            {
                                expired = ElapsedReader.Get(ref sinceLastAccess) > HeartbeatSettings.GetInterval(this);
                            }
                            if (expired)
                            {
                                SelfHolder296.Add(expiredNodes, NodeNameReader.Get(row));
                                removed = true;
                            }
                            // The offline check runs only for rows not already added, so one row
                            // adds its name at most once. An offline row expires when the time
                            // since its offline date reaches its duration, for example 3 elapsed
                            // against a duration of 3.
                            if (!removed && OfflineReader.Get(row))
                            {
                                var sinceOffline = DateDifferenceCalculator.Subtract(SelfHolder3532.Now(), OfflineDateReader.Get(row));
                                if (InstanceHolder426.GetElapsed(ref sinceOffline) >= OfflineDurationReader.Get(row))
                                {
                                    SelfHolder296.Add(expiredNodes, NodeNameReader.Get(row));
                                }
                            }
                        }
                    }
                    if (ListCounter.Count(expiredNodes) > 0)
                    {
                        result = ListCounter.Count(expiredNodes);
                        ActivationRemover.Remove(this, expiredNodes);
                    }
                }
                catch (Exception ex)
                {
                    EventLogger.Log(1, 20, MessageKeys.Resolve(102237), ExceptionFormatter.GetMessage(ex));
                    throw;
                }
            }
            finally
            {
                ErrorModeWriter.Set(this, previousMode);
            }
            return result;
        }

        bool DeleteActivations(List<string> nodeNames)
        {
            var result = false;
            if (!InstanceHolder410.IsAvailable())
            {
                return false;
            }
            try
            {
                var adapter = ActivationLogAdapterFactory.Create(this);
                // Deletes each named node's rows in turn. The per-node delete counts are not used,
                // and any exception is logged and rethrown, so the later names are not processed.
                foreach (var nodeName in nodeNames)
                {
                    ActivationLogDeleter.Delete(adapter, nodeName);
                }
            }
            catch (Exception ex)
            {
                EventLogger.Log(1, 25, MessageKeys.Resolve(100819), ExceptionFormatter.GetMessage(ex));
                throw;
            }
            return result;
        }

        #endregion Private Methods
    }
}
