/*
 * Keeps a pool of floating license activations in an OLE DB database and hands slots out to named
 * nodes. One DbInfo row holds the registered activation key, computer key, computer ID, database
 * path and version numbers. Each node holding a slot has ActivationLog rows keyed by node name.
 * Constructors build a license validator, set the node name and sometimes initialize the database.
 * InitializeDb (or a constructor that calls DbInitializer) should run first so that dbPath, the
 * password and the cached key fields are set before activation, validation or user-data calls.
 * Most operations first pass ElevationCheck.IsAllowed and then open adapters through
 * ConnectionProvider, so the provider, dbPath and _securePassword in effect at that moment decide
 * which database is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.OleDb;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;

namespace QlmLicenseLib
{
    /// <summary>
    /// Summary description for QlmFloatingLicenseMgrDb.
    /// </summary>
    [ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
    [GuidAttribute("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
    [ComVisibleAttribute(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseMgrDb : QlmFloatingBase
    {
        private const string ProductLine = "QlmFloatingLicenseMgrDb";

        private string _lastMessage = string.Empty;

        /// <summary>
        /// Database password held as a SecureString. It starts empty and is replaced by the
        /// settings-file constructor or by InitializeDb. CreateConnection turns it back into plain
        /// text only while building a connection string.
        /// </summary>
        private SecureString _securePassword = SingletonHolder009.Create();

        /// <summary>
        /// Constructor.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb()
            : base()
        {
            // With no node name supplied, the machine name serves as both the computer name and
            // the node name, so activations from this instance are keyed by machine.
            computerName = ServerErrorDefaults.GetMachineName();
            _nodeName = ServerErrorDefaults.GetMachineName();
            // The validator wraps a freshly created default license and accepts older versions.
            // The major and minor values passed are whatever this instance holds at construction;
            // InitializeDb later overwrites them from the database.
            validator = FloatingValidatorBuilder.Build(DefaultLicenseFactory.Create(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, MajorVersionReader.Get(this), MinorVersionReader.Get(this));
            // NodeSetup.Apply is the last step of every constructor, after the validator and node
            // name exist, so it can rely on both.
            NodeSetup.Apply(this);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
            : base()
        {
            // This overload builds its validator with LicenseValidatorFactory and no
            // version-handling option, while the (string, QlmLicense) overload uses
            // FloatingValidatorBuilder with AllowOlderVersion; the argument order alone selects
            // which kind of validator is built.
            validator = LicenseValidatorFactory.Create(license, false);
            computerName = ServerErrorDefaults.GetMachineName();
            // The caller's node name is used for activations while computerName stays the machine
            // name, so one machine can hold slots under several node names.
            _nodeName = nodeName;
            NodeSetup.Apply(this);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
            : base()
        {
            // Same validator setup as the default constructor, but with the caller's license in
            // place of a default one.
            validator = FloatingValidatorBuilder.Build(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, MajorVersionReader.Get(this), MinorVersionReader.Get(this));
            computerName = ServerErrorDefaults.GetMachineName();
            _nodeName = nodeName;
            NodeSetup.Apply(this);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName)
            : base()
        {
            // A new license object is filled from the settings file, whose path is normalized
            // first; both the validator and the password come from it.
            var license = LicenseLoader.Create(true);
            SettingsFileLoader.Load(license, PathNormalizer.Normalize(settingsFile));

            // The password is replaced only when the settings file supplies a non-empty one. Any
            // failure while converting it is swallowed, and the field keeps its empty initial
            // value.
            if (!VersionStringChecker.IsNullOrEmpty(DbPasswordReader.Get(license)))
            {
                try
                {
                    // SecurePasswordBuilder receives this instance together with the plain
                    // password read from the settings file.
                    _securePassword = SecurePasswordBuilder.Build(this, DbPasswordReader.Get(license));
                }
                catch { }
            }

            //get license for data source
            validator = LicenseValidatorFactory.Create(license, false);
            _nodeName = nodeName;
            NodeSetup.Apply(this);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, string settingsFile, string nodeName)
            : base()
        {
            // Locals that receive the out results of DbInitializer; they are not examined
            // afterwards.
            QlmLicense _LicenseObj;
            string _ErrorMessageString = null;
            bool _Registered = false;

            _LicenseObj = LicenseLoader.Create(true);
            SettingsFileLoader.Load(_LicenseObj, PathNormalizer.Normalize(settingsFile));
            // A non-empty password in the settings file takes precedence over the dbPassword
            // argument.
            if (!VersionStringChecker.IsNullOrEmpty(DbPasswordReader.Get(_LicenseObj)))
                dbPassword = DbPasswordReader.Get(_LicenseObj);

            //get license for data source
            validator = LicenseValidatorFactory.Create(_LicenseObj, false);

            //Provider to use 
            DataProviderSetter.Set(this, dbProvider);
            _nodeName = nodeName;

            // The database is only initialized when the elevation check passes; otherwise the
            // instance is built with the validator and node name but with no database path set
            // here.
            if (ElevationCheck.IsAllowed())
            {
                // The register flag passed is false, so this step only reads an existing database.
                // Success and any error text are left in locals.
                DbInitializer.Initialize(this, dbPath, dbPassword, false, ref _Registered, ref _ErrorMessageString);
            }

            NodeSetup.Apply(this);
        }


        /// <summary>
        /// Builds the instance from a license object and connects to the given database right away.
        /// Unlike the settings-file overload there is no elevation gate around DbInitializer, and
        /// no settings file is read.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword, string dbProvider, QlmLicense license, string nodeName)
            : base()
        {
            string _ErrorMessageString = null;
            bool _Registered = false;

            validator = LicenseValidatorFactory.Create(license, false);
            _nodeName = nodeName;
            DataProviderSetter.Set(this, dbProvider);
            // The register flag is again false, and the registered flag and error text are
            // discarded.
            DbInitializer.Initialize(this, dbPath, dbPassword, false, ref _Registered, ref _ErrorMessageString);
            NodeSetup.Apply(this);
        }

        /// <summary>
        /// Resets computerName to the machine name and writes an empty string through ConfigWriter
        /// to the license held by the validator.
        /// </summary>
        private void InitializeComputerName()
        {
            computerName = ServerErrorDefaults.GetMachineName();
            ConfigWriter.Write(LicenseStoreAccessor.GetLicense(validator), string.Empty);
        }

        /// <summary>
        /// Copies the string one character at a time into a new SecureString and seals it with
        /// SingletonHolder027 before returning it. Null input raises an argument-null exception
        /// with a resource message; an empty string yields an empty sealed instance.
        /// </summary>
        private SecureString ToSecureString(string value)
        {
            if (value == null)
                throw ArgumentNullHelper.Create(StringResourceLookup.Get(3357));

            SecureString _secure = SingletonHolder009.Create();
            string _text = value;

            for (int _index = 0; _index < StringLengthHelper.Length(_text); _index++)
            {
                char _ch = CharAccessor.CharAt(_text, _index);
                SingletonHolder011.Append(_secure, _ch);
            }

            SingletonHolder027.Seal(_secure);
            return _secure;
        }

        /// <summary>
        /// Node Name being used.
        /// </summary>
        public override string NodeName
        {
            // The NodeName property, GetFloatingNodeName and SetFloatingNodeName all read or write
            // the same _nodeName field, so a change through one is seen by the others.
            get
            {
                var val = _nodeName;
                return val;
            }

            set { _nodeName = value; }
        }

        public override string GetFloatingNodeName()
        {
            string _result = _nodeName;
            return _result;
        }

        public override void SetFloatingNodeName(string nn)
        {
            // No validation is done, so a null or empty node name is stored as given and later
            // used as the lookup key in ActivationLog queries.
            _nodeName = nn;
        }

        /// <summary>
        /// License Object that contains activation information.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            // Write-only property. The value is cast to the concrete QlmLicense, so an IQlmLicense
            // implemented by another type raises InvalidCastException here.
            set
            {
                LicenseObjectSetter.Set(validator, (QlmLicense)value);
            }
        }

        /// <summary>
        /// Settings file that contains licensing data.
        /// </summary>
        public override string SettingsFile
        {
            // Write-only property. It parses the given settings file into a new license and
            // replaces the validator; _securePassword, dbPath and the provider stay as they were.
            set
            {
                QlmLicense _LicenseObj;

                _LicenseObj = LicenseLoader.Create(true);

                //parse the settings file
                SettingsFileLoader.Load(_LicenseObj, PathNormalizer.Normalize(value));

                //get license for data source
                validator = SettingsValidatorFactory.Create(_LicenseObj);
            }
        }

        public override FloatingDbType DbType
        {
            get
            {
                // The provider text passes through ByteConverter and is searched for a resource
                // substring. A match reports a SQL-type database; anything else, including an
                // empty provider, is reported as Access.
                var _providerMatch = SingletonHolder024.Contains(ByteConverter.Convert(ProviderText.Get(this)), StringResourceLookup.Get(3301));
                return _providerMatch ? FloatingDbType.DbSql : FloatingDbType.DbMsAccess;
            }
        }

        /// <summary>
        /// Returns the activation key stored in the DbInfo row. An empty string is returned both
        /// when the elevation check fails and when the read fails, so callers cannot tell "no key"
        /// apart from an error.
        /// </summary>
        public override string GetActivationKey()
        {
            string _dbPathInDb;
            string _dbDecryptedPathInDb;
            string _ActivationKey;
            string _computerKey;
            string _computerID;
            string _errorMessage;

            if (!ElevationCheck.IsAllowed())
                return string.Empty;

            if (DbDataReader.Read(this, out _dbPathInDb, out _dbDecryptedPathInDb, out _ActivationKey, out _computerKey, out _computerID, out _errorMessage) == false)
                _ActivationKey = string.Empty;
            return _ActivationKey;
        }

        /// <summary>
        /// Initializes the license database using the given file name and password. If the file does not exist, it will be created.
        /// </summary>
        /// <param name="dbPath">Full path to the license database.</param>
        /// <param name="dbPassword">Password to use when accessing the license database. Password is not used when creating a new file for the first time, it is used in all subsequent calls to open the file for reading or writing.</param>
        /// <param name="registerDb">True if the database is to be registered explicitly.</param>
        /// <param name="licenseRegistered">Output variable. Check if license was successfully loaded from the database. This means that the database has been encrypted for this PC and the license is valid and not expired.</param>
        /// <param name="errorMessage">String containing an error message if an error occured.</param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
        {
            bool _Ret = false;
            string _dbPathInDb;
            string _dbDecryptedPathInDb;
            string _ActivKey;
            string _ComputerKey;
            string _ComputerID;
            int _majorVersion;
            int _minorVersion;
            string _errorMessage;

            errorMessage = String.Empty;
            licenseRegistered = false;

            // An empty path returns false at once, with errorMessage left empty and
            // licenseRegistered false.
            if (VersionStringChecker.IsNullOrEmpty(dbPath))
                return false;

            try
            {
                var _dbPath = PathNormalizer.Normalize(dbPath);
                // File-based databases must exist and must not be read-only before anything is
                // stored. Server databases skip both checks.
                if (FileDbCheck.IsFileDb(this, _dbPath))
                {
                    if (!FileHelper.Exists(_dbPath))
                        throw ExceptionFactory.Create(MessageFormatter.Format(PathMissingText.Get(), _dbPath));

                    //Ensure the file is not read-only
                    var fileReadOnly = (FileAttributesReader.Get(_dbPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;

                    if (fileReadOnly)
                        throw ExceptionFactory.Create(MessageFormatter.Format(DbMissingErrorText.Get(), _dbPath));
                }

                // The normalized path is stored before the password and registration steps, so
                // every connection opened from here on targets the new database.
                this.dbPath = _dbPath;

                // The password is replaced on every call, even if a later step fails, so the
                // instance keeps the new credentials after an error.
                _securePassword = SecureStringFactory.Create(dbPassword);
                DbPathRegistrar.Register(this, _dbPath);

                // If the DbInfo data cannot be read, only a registering call may continue. A
                // non-registering call throws, the exception is caught below, and the method
                // returns false with the message set.
                if (DbInitChecker.ReadDbData(this, out _dbPathInDb, out _dbDecryptedPathInDb, out _ActivKey, out _ComputerKey, out _ComputerID, out _majorVersion, out _minorVersion, out _errorMessage) == false)
                {
                    if (!registerDb)
                    {
                        throw ExceptionFactory.Create(MessageFormatterEx.Format(RegistrationText.Get(), dbPath, ProviderText.Get(this)));
                    }
                }
                else
                {
                    // The database counts as registered only when a non-empty activation key is
                    // stored. Only then are the cached key fields and versions replaced and pushed
                    // to the validator; otherwise values from an earlier call remain.
                    licenseRegistered = !VersionStringChecker.IsNullOrEmpty(_ActivKey);

                    if (licenseRegistered)
                    {
                        activationKey = _ActivKey;
                        computerKey = _ComputerKey;
                        computerID = _ComputerID;
                        majorVersion = _majorVersion;
                        minorVersion = _minorVersion;
                        MajorVersionWriter.Write(validator, majorVersion);
                        MinorVersionWriter.Write(validator, minorVersion);
                    }
                }

                // License state validation runs on both the register and the read-only paths,
                // before any DbInfo row is written.
                LicenseStateValidator.Validate(this);

                // Registering keeps exactly one DbInfo row in play. An empty table gets a
                // placeholder row with blank key fields, the current path and this instance's
                // versions; an existing row only has its path updated.
                if (registerDb)
                {
                    var _db = DbInfoAdapterFactory.Create();
                    OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

                    int? _count = DbInfoRecordCounter.Count(_db);

                    // _count is nullable. A null count does not equal 0, so it takes the update
                    // branch: for example, null results in DbPathUpdater.Update and not an insert.
                    if (_count == 0)
                    {
                        _Ret = DbInfoInserter.Insert(_db, 0, StringResourceLookup.Get(3165), ClockProvider2.UtcNow(),
                            String.Empty, String.Empty, String.Empty, _dbPath,
                            MajorVersionReader.Get(this), MinorVersionReader.Get(this)) > 0; //create
                    }
                    else
                    {
                        _Ret = DbPathUpdater.Update(_db, _dbPath) > 0; //update
                    }
                }
                else
                {
                    // A non-registering call succeeds once the reads and validation above have not
                    // thrown.
                    _Ret = true;
                }
                if (_Ret)
                {
                    // Maintenance runs only after success. If it throws, the return value stays
                    // true while errorMessage is set by the catch below.
                    DbMaintenance.Run(this);
                }
            }
            catch (Exception ex)
            {
                // Every failure above, including the path, read-only and registration checks, is
                // logged and returned as text, not thrown.
                DiagnosticLogger.Log(1, 5, StringResourceLookup.Get(3181), ExceptionMessageFormatter.GetMessage(ex));
                errorMessage = ExceptionMessageFormatter.GetMessage(ex);
            }

            return _Ret;
        }

        /// <summary>
        /// Deprecated. See alternative described below.
        /// 
        /// To register a license in a floating database file, first create a QlmLicenseObject with the license values to register. Then use 
        /// function. Use InitializeDb() with the registerDb flag set to true in the first instance. [Chapter 7 - Floating license tab] will demonstrate how to do this from the License Key Administrator.
        /// </summary>
        /// <param name="activationKey">The activation key of the license to register.</param>
        /// <param name="computerKey">The computer key obtained from the customer.</param>
        /// <param name="computerID">The computer ID obtained from the customer.</param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            // Writes the given license values into the DbInfo table with no exception handling, so
            // database errors reach the caller. All values are trimmed first. An empty table gets
            // a new row that includes dbPath; otherwise the existing row's key fields and versions
            // are updated and its path is left alone. Returns true when at least one row was
            // affected.
            var ret = false;
            int _result;
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _db;
            qlmFloatingDataSet.DbInfoDataTable _DataTable;

            _db = DbInfoAdapterFactory.Create();
            OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

            _DataTable = DbInfoDataReader.GetData(_db);

            _result = 0;

            if (RowCounter.Count(RowAccessor.GetRows(_DataTable)) == 0)
            {
                //create
                _result = DbInfoInserter.Insert(_db, 0, StringResourceLookup.Get(2313), ClockProvider2.UtcNow(), StringNormalizer.Trim(activationKey),
                    StringNormalizer.Trim(computerKey), StringNormalizer.Trim(computerID), StringNormalizer.Trim(dbPath),
                    MajorVersionReader.Get(this), MinorVersionReader.Get(this));
            }
            else
            {
                //update
                _result = DbInfoUpdater.Update(_db, StringNormalizer.Trim(activationKey), StringNormalizer.Trim(computerKey), StringNormalizer.Trim(computerID),
                    MajorVersionReader.Get(this), MinorVersionReader.Get(this));
            }

            ret = _result > 0;

            return ret;
        }

        /// <summary>
        /// Deprecated. See alternative described below.
        /// 
        /// To register a license in a floating database file, first create a QlmLicenseObject with the license values to register. Then use 
        /// function. Use InitializeDb() with the registerDb flag set to true in the first instance. [Chapter 7 - Floating license tab] will demonstrate how to do this from the License Key Administrator.
        /// </summary>
        /// <returns>true if successfull.</returns>
        /// <remarks>Undoes the effect of RegisterLicense.</remarks>
        [SupportedOSPlatform("windows")]
        public override bool UnregisterLicense()
        {
            // Blanks the registered license in DbInfo: key fields become empty strings and both
            // versions become -1. An empty table gets a new row that is already blank.
            var ret = false;
            int _result;
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _db;
            qlmFloatingDataSet.DbInfoDataTable _DataTable;

            _db = DbInfoAdapterFactory.Create();
            OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

            _DataTable = DbInfoDataReader.GetData(_db);

            _result = 0;

            if (RowCounter.Count(RowAccessor.GetRows(_DataTable)) == 0)
            {
                //create
                _result = DbInfoInserter.Insert(_db, 0, StringResourceLookup.Get(2156), ClockProvider2.UtcNow(),
                    string.Empty, string.Empty, string.Empty, string.Empty, -1, -1);
            }
            else
            {
                //update
                _result = DbInfoUpdater.Update(_db, string.Empty, string.Empty, string.Empty, -1, -1);  //write blanks

                // The stored path is cleared only after the key update affected a row. The return
                // value reflects the key update alone, not the path update.
                if (_result > 0)
                    DbPathUpdater.Update(_db, string.Empty);
            }

            ret = _result > 0;
            return ret;
        }

        /// <summary>
        /// Make a license activation attempt. 
        /// 
        /// The function will activate the license on a free slot if one is available and the license is valid. The [nodeName] must be unique. The license will remain active until the timeout 
        /// properties is exceeded, after which it will be deactivated by the server. Call [IsFloatingLicenseActivated()] to keep the license alive.
        /// </summary>
        /// <param name="nodeName">Machine name of the system being activated.</param>
        /// <param name="message">Error message.</param>
        /// <returns></returns>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            // Result before any branch runs. Every path below replaces it, so NoMoreLicenses is
            // returned only when the slot check fails.
            QlmActivationStatus _result;
            int _NumLicenses = 0;
            int _Activations = 0;

            var _now = ClockProvider2.UtcNow();
            message = String.Empty;
            _result = QlmActivationStatus.NoMoreLicenses;

            // The checks run in a fixed order: elevation, then database location, then license
            // details. The first two failures both report DbNotFound, while an invalid license
            // reports InvalidLicense.
            if (!ElevationCheck.IsAllowed())
                return QlmActivationStatus.DbNotFound;

            if (DbLocationCheck.IsCorrect(this, ref message) == false)
                return QlmActivationStatus.DbNotFound;

            // Fills _NumLicenses with the licensed seat count and _Activations with the current
            // number of activations; the slot decision below compares the two.
            if (ActivationValidator.GetLicenseDetails(this, ref _NumLicenses, ref _Activations, ref message) == false)
                return QlmActivationStatus.InvalidLicense;

            var _db = ActivationLogAdapterFactory.Create(this);
            qlmFloatingDataSet.ActivationLogDataTable _DataTable = ActivationLogQuery.GetByNode(_db, nodeName);

            // A node that already has a row is never given a second slot. It always ends with
            // AlreadyActivated, whether or not the refresh below updated anything.
            if (ActivationLogCounter.Count(_DataTable) > 0)
            {
                //Re-activate
                var _Row = (qlmFloatingDataSet.ActivationLogRow)DataRowExtractor.GetRow(RowAccessor.GetRows(_DataTable), 0);
                if (_Row != null)
                {
                    NodeInfo _nodeInfo = NodeInfoBuilder.Build(this, _Row);
                    int _minutes = 0;
                    int _updateCount = 0;
                    string _modeMessage = string.Empty;
                    string _timeoutMessage = null;

                    // When the stored node info is valid, the row is refreshed only if its token
                    // exceeds the timeout: offline mode is turned off and the record is reset to
                    // now, not offline, no offline date and duration -1. Invalid node info is
                    // refreshed unconditionally, and a valid, unexpired row is left untouched.
                    if (NodeInfoChecker.IsValid(_nodeInfo))
                    {
                        if (ActivationTokenChecker.ExceedsTimeout(this, NodeAddressReader.Get(_nodeInfo), NodeIdGetter.Get(_nodeInfo), ref _minutes, ref _timeoutMessage))
                        {
                            ModeChanger.SetOfflineMode(this, false, -1, ref _modeMessage);
                            _updateCount = ActivationRecordUpdater.Update(_db, _now, false, DateTime.MinValue, -1, nodeName);
                        }
                    }
                    else
                    {
                        _updateCount = ActivationRecordUpdater.Update(_db, _now, false, DateTime.MinValue, -1, nodeName);
                    }
                }

                _result = QlmActivationStatus.AlreadyActivated;
                // The message is built from computerName, not from the nodeName argument.
                message = MessageFormatter.Format(ActivatedNodeText.Get(), computerName);
            }
            else
            {
                //Find an available slot
                var _num = 0;
                // Expired activations are released only when the pool looks full. For example, 5
                // licenses with 5 activations, of which 2 are released, gives 5 - 2 = 3, which is
                // below 5, so a slot is granted.
                if (_Activations >= _NumLicenses)
                    _num = ExpiredActivationReleaser.Release(this);
                if ((_Activations - _num) < _NumLicenses)
                {
                    // New rows record computerName and nodeName with both timestamps set to now, a
                    // count of 1, no offline mode and DateTime.MinValue as the offline date.
                    // Success means at least one row was inserted.
                    var _result1 = ActivationRecordInserter.Insert(_db, computerName, nodeName, _now, _now, 1, String.Empty, false, DateTime.MinValue);
                    if (_result1 > 0)
                    {
                        message = MessageFormatter.Format(ActivationFailureText.Get(), computerName);
                        _result = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        _result = QlmActivationStatus.FailedToActivate;
                    }
                }
                else
                {
                    // The message is formatted with the licensed seat count.
                    message = MessageFormatter.Format(CountText.Get(), _NumLicenses);
                    _result = QlmActivationStatus.NoMoreLicenses;
                }
            }

            return _result;
        }

        /// <summary>
        /// Release a license activation, making room for the next license activation on the network.
        /// </summary>
        /// <param name="nodeName">Machine name of the system, previously passed into ActivateFloatingLicense.</param>
        /// <param name="message"></param>
        /// <returns> true if successful; false otherwise.</returns>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            // Deletes the node's activation rows so that the slot can be reused. Returns false
            // when the elevation check fails, when release is currently blocked, when no row
            // matched, or when the database throws; database errors become message text.
            bool _Result = false;
            bool _releaseState = false;
            string _releaseMessage = null;

            var _now = ClockProvider2.UtcNow();
            message = String.Empty;

            if (!ElevationCheck.IsAllowed())
                return false;

            // When ReleaseStatusReader reports true, release is refused with a fixed message and
            // nothing is deleted.
            if (ReleaseStatusReader.Read(this, ref _releaseState, ref _releaseMessage))
            {
                message = ReleaseMessageText.Get();
                return false;
            }

            try
            {
                var _db = ActivationLogAdapterFactory.Create(this);

                // Every row matching the node name is removed. Success only needs the delete count
                // to be above zero.
                int deleteCount = ActivationRecordDeleter.Delete(_db, nodeName);
                _Result = deleteCount > 0;

                if (_Result)
                {
                    message = MessageFormatter.Format(ReleaseNodeText.Get(), computerName);
                }
                else
                {
                    message = MessageFormatter.Format(ReleaseFailureText.Get(), computerName);
                }
            }
            catch (Exception ex)
            {
                message = MessageFormatterEx.Format(ReleaseErrorText.Get(), computerName, ExceptionMessageFormatter.GetMessage(ex));
            }

            return _Result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="message"></param>
        /// <returns>The license activation status.</returns>
        /// <remarks>
        /// By calling IsFloatingLicenseActivated prior to a user requesting the use of the software, on a frequency greater than the time out interval, the license is kept alive.
        /// </remarks>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            // Only reads the ActivationLog and changes nothing. Any row for the node gives
            // AlreadyActivated; no row gives NotActivated. A failed elevation or location check
            // gives DbNotFound.
            QlmActivationStatus result = QlmActivationStatus.NotActivated;

            message = String.Empty;

            if (!ElevationCheck.IsAllowed())
                return QlmActivationStatus.DbNotFound;

            if (DbLocationCheck.IsCorrect(this, ref message) == false)
                return QlmActivationStatus.DbNotFound;

            var _db = ActivationLogAdapterFactory.Create(this);

            qlmFloatingDataSet.ActivationLogDataTable fl = ActivationLogQuery.GetByNode(_db, nodeName);

            if (ActivationLogCounter.Count(fl) > 0)
            {
                result = QlmActivationStatus.AlreadyActivated;
                message = MessageFormatter.Format(ActivatedNodeText.Get(), nodeName);
            }
            else
            {
                message = MessageFormatter.Format(NodeStatusText.Get(), nodeName);
            }

            return result;
        }

        /// <summary>
        /// Get a list of nodes activated in the network database by this application.
        /// </summary>
        /// <param name="message">Output parameter: Error Message.</param>
        /// <returns>An XML string identifying all the machines activated.</returns>
        public override string GetActivatedLicenses(out string message)
        {
            // Builds an XML list of every ActivationLog row. Returns an empty string when the
            // elevation check fails, when the table has no rows, or when an exception occurs; an
            // exception also sets message and is logged.
            string _Result = string.Empty;

            message = string.Empty;

            if (!ElevationCheck.IsAllowed())
                return string.Empty;

            try
            {
                var _db = ActivationLogAdapterFactory.Create(this);

                if (_db != null)
                {
                    qlmFloatingDataSet.ActivationLogDataTable _ActivationLog = ActivationLogReader.GetData(_db);

                    if (_ActivationLog != null && RowCounter.Count(RowAccessor.GetRows(_ActivationLog)) > 0)
                    {
                        // One capture object collects the whole document. An outer element is
                        // opened here, and one child element is opened and closed per row.
                        IsXmlArgument _xml = ResponseCapture.Create();

                        ResponseFieldWriter.Open(_xml, StringResourceLookup.Get(2857));

                        IEnumerator _enum = DataRowEnumeratorFactory.Create(RowAccessor.GetRows(_ActivationLog));

                        try
                        {
                            while (EnumeratorMoveNext.Next(_enum))
                            {
                                var _Row = (qlmFloatingDataSet.ActivationLogRow)EnumeratorCurrent.Get(_enum);

                                ResponseFieldWriter.Open(_xml, StringResourceLookup.Get(2796));

                                // The node name column is converted to a string and trimmed before
                                // it is written.
                                RequestFieldWriter.Write(_xml, StringResourceLookup.Get(2711), StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(1201)))));

                                var activationDateTime = (DateTime)RowValueReader.GetValue(_Row, StringResourceLookup.Get(1137));
                                RequestFieldWriter.Write(_xml, StringResourceLookup.Get(1137), DateFormatter.Format(ref activationDateTime, StringResourceLookup.Get(1058), ClockProvider.GetFormatProvider()));

                                // Null offline-mode, offline-date and offline-duration columns are
                                // written as a fixed resource value, DateTime.MinValue and a fixed
                                // resource value respectively, so every row element carries the
                                // same set of fields.
                                if (!OfflineModeNullCheck.IsNull(_Row))
                                    RequestFieldWriter.Write(_xml, StringResourceLookup.Get(2014), StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(2014))));
                                else
                                    RequestFieldWriter.Write(_xml, StringResourceLookup.Get(2014), StringResourceLookup.Get(2022));

                                if (!OfflineDateNullCheck.IsNull(_Row))
                                {
                                    var offlineDateTime = (DateTime)RowValueReader.GetValue(_Row, StringResourceLookup.Get(1773));
                                    RequestFieldWriter.Write(_xml, StringResourceLookup.Get(1773), DateFormatter.Format(ref offlineDateTime, StringResourceLookup.Get(1058), ClockProvider.GetFormatProvider()));
                                }
                                else
                                {
                                    var minValue = DateTime.MinValue;
                                    RequestFieldWriter.Write(_xml, StringResourceLookup.Get(1773), DateFormatter.Format(ref minValue, StringResourceLookup.Get(1058), ClockProvider.GetFormatProvider()));
                                }

                                if (!OfflineDurationNullCheck.IsNull(_Row))
                                {
                                    var offlineDuration = (int)RowValueReader.GetValue(_Row, StringResourceLookup.Get(1682));
                                    RequestFieldWriter.Write(_xml, StringResourceLookup.Get(1682), DaysOfflineFormatter.Format(ref offlineDuration));
                                }
                                else
                                {
                                    RequestFieldWriter.Write(_xml, StringResourceLookup.Get(1682), StringResourceLookup.Get(1616));
                                }

                                // Closes the element for this row; the outer element is closed
                                // after the loop.
                                ResponseReleaser.Close(_xml);
                            }
                        }
                        finally
                        {
                            // The row enumerator is disposed in a finally block, so it is released
                            // even if a row fails to format.
                            var disposable = _enum as IDisposable;
                            if (disposable != null)
                                DisposeHelper.Dispose(disposable);
                        }

                        ResponseReleaser.Close(_xml);

                        // The text is read only after both closes, so the document returned is
                        // complete.
                        _Result = ResponseReader.Read(_xml);
                    }
                }
                else
                {
                    // A null adapter produces the same registration message used by InitializeDb,
                    // naming the path and provider; the result stays empty.
                    message = MessageFormatterEx.Format(RegistrationText.Get(), dbPath, ProviderText.Get(this));
                }
            }
            catch (Exception ex)
            {
                message = ExceptionMessageFormatter.GetMessage(ex);
                DiagnosticLogger.Log(4, 40, StringResourceLookup.Get(1599), ExceptionMessageFormatter.GetMessage(ex));
            }

            return _Result;
        }


        /// <summary>
        /// Checks whether a license DB has one of the supported file extensions.
        /// </summary>
        /// <param name="dbFile">optional full path to new File .</param>
        /// <returns>True of False.</returns>
        public override bool IsDbFileValid(string dbFile)
        {
            // Returns true only when the file's extension equals one of two resource strings. Any
            // other extension, or no extension, gives false; the file itself is not opened.
            bool _Result = StringComparer.Compare(FileExtensionGetter.Get(dbFile), StringResourceLookup.Get(117), true) == 0
                || StringComparer.Compare(FileExtensionGetter.Get(dbFile), StringResourceLookup.Get(120), true) == 0;

            return _Result;
        }

        /// <summary>
        /// Returns true when OfflineStatusQuery reports offline mode. Otherwise it returns true
        /// only if this node's activation record is valid and its token has not exceeded the
        /// timeout. Exceptions are swallowed and give false; wasOffline is set only by the query.
        /// </summary>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            bool _Result = false;
            NodeInfo _nodeInfo = null;
            int _Minutes = 0;

            errorMessage = string.Empty;
            wasOffline = false;

            try
            {
                if (OfflineStatusQuery.IsOffline(this, ref wasOffline, ref errorMessage))
                {
                    _Result = true; //offline
                }
                else
                {
                    _nodeInfo = CurrentNodeInfoReader.Get(this);

                    if (_nodeInfo != null)
                    {
                        if (NodeInfoChecker.IsValid(_nodeInfo))
                        {
                            _Result = !ActivationTokenChecker.ExceedsTimeout(this, NodeAddressReader.Get(_nodeInfo), NodeIdGetter.Get(_nodeInfo), ref _Minutes, ref errorMessage);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return _Result;
        }

        /// <summary>
        /// Instruct the active license to go into offline mode.
        /// </summary>
        /// <param name="offline">Flag indicating true to enable offline usage.</param>
        /// <param name="errorMessage">Error Message</param>
        /// <returns>True if successfull, false otherwise.</returns>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            bool _Ret = false;

            // The offline duration is always the license's OfflineMaximumDays, read through the
            // validator, and the whole operation is delegated to ActivationStateSetter.
            _Ret = ActivationStateSetter.SetOfflineMode(this, offline, DurationLimits.GetOfflineMaximumDays(LicenseStoreAccessor.GetLicense(validator)), out errorMessage);

            return _Ret;
        }

        /// <summary>
        /// Instruct the active license to go into offline mode.
        /// </summary>
        /// <param name="offline">Flag indicating true to enable offline usage.</param>
        /// <param name="offlineDuration">Offline duration in days. Refer to QlmLicenseObject.OfflineMaximumDays for the maximum value.</param>
        /// <param name="errorMessage">Error Message.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        /// <remarks>
        /// Example on how to set offline mode for 7 days:
        ///
        /// errMsg = string.Empty;
        /// napAspFloating.SetOfflineModeEx(true, 7, ref errMsg);
        /// </remarks>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            // Changes offline mode for this instance's own node (_nodeName), not a node chosen by
            // the caller. The ActivationLog row is updated only after ModeChanger succeeds, and
            // success means at least one row changed.
            bool _Ret = false;
            qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _db = null;
            int _Result = 0;

            errorMessage = string.Empty;

            if (!ElevationCheck.IsAllowed())
                return false;

            try
            {
                // Durations above the license maximum are clamped; for example, a maximum of 30
                // and a request of 45 stores 30. Values at or below the maximum pass unchanged.
                if (offlineDuration > DurationLimits.GetOfflineMaximumDays(LicenseStoreAccessor.GetLicense(validator)))
                {
                    //Clamp the offline duration
                    offlineDuration = DurationLimits.GetOfflineMaximumDays(LicenseStoreAccessor.GetLicense(validator));
                }

                if (ModeChanger.SetOfflineMode(this, offline, offlineDuration, ref errorMessage))
                {
                    _db = ActivationLogAdapterFactory.Create(this);

                    _Result = OfflineModeUpdater.Update(_db, offline, ClockProvider2.UtcNow(), offlineDuration, _nodeName);

                    _Ret = _Result > 0;
                }
            }
            catch (Exception ex)
            {
                // Exception text is appended to any message already produced by ModeChanger, not
                // written over it.
                errorMessage = StringConcatenator.Concat(errorMessage, ExceptionMessageFormatter.GetMessage(ex));
            }

            return _Ret;
        }


        /// <summary>
        /// This method enables user data to be stored inside the license database. It may be useful for storing customer data with respect to the network license.
        /// </summary>
        /// <param name="userData1">User supplied data</param>
        /// <param name="errorMsg">Error Message.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        [SupportedOSPlatform("windows")]
        public override bool GetUserData1(out string userData1, out string errorMsg)
        {
            // Reads the first DbInfo row's user data and decodes it with UserDataDecoder. A row
            // whose user data is null returns false with an empty error message; an empty table
            // returns false with a resource message.
            var _Ret = false;
            qlmFloatingDataSet.DbInfoDataTable _DataTable;

            userData1 = string.Empty;
            errorMsg = string.Empty;

            try
            {
                //get the entry for this license
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _db = DbInfoAdapterFactory.Create();
                OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

                _DataTable = DbInfoUserDataQuery.GetData(_db);

                if (_DataTable != null && RowCounter.Count(RowAccessor.GetRows(_DataTable)) > 0)
                {
                    qlmFloatingDataSet.DbInfoRow _Row = (qlmFloatingDataSet.DbInfoRow)DataRowExtractor.GetRow(RowAccessor.GetRows(_DataTable), 0);

                    if (!UserDataNullCheck.IsNull(_Row))
                    {
                        userData1 = UserDataDecoder.Decode(this, UserDataReader.Get(_Row));
                        _Ret = true;
                    }
                }
                else
                {
                    errorMsg = StringResourceLookup.Get(938);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionMessageFormatter.GetMessage(ex);
            }
            return _Ret;
        }

        /// <summary>
        /// This method enables user data to be stored inside the license database. It may be useful for storing customer data with respect to the network license.
        /// </summary>
        /// <param name="userData1">User supplied data</param>
        /// <param name="errorMsg">Error Message.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        [SupportedOSPlatform("windows")]
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            // Encodes the value and updates the DbInfo row with the current time. Nothing is
            // inserted, so a DbInfo row must already exist, as after InitializeDb with registerDb
            // true; zero affected rows returns false with a resource message.
            errorMsg = string.Empty;
            var _Ret = false;

            try
            {
                //get the entry for this license
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _db = DbInfoAdapterFactory.Create();
                OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

                int _Result = UserDataUpdater.Update(_db, UserDataEncoder.Encode(this, userData1), ClockProvider2.UtcNow());

                if (_Result > 0)
                {
                    _Ret = true;
                }
                else
                {
                    errorMsg = StringResourceLookup.Get(811);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionMessageFormatter.GetMessage(ex);
            }
            return _Ret;
        }

        /// <summary>
        /// Similar to GetUserData1 but allows Node Name to be specified
        /// </summary>
        /// <param name="nodeName">Node name (or machine name).</param>
        /// <param name="userData1">User supplied data.</param>
        /// <param name="errorMsg">Error Message.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            // Same pattern as GetUserData1, but the data comes from the first ActivationLog row of
            // the given node. A node without a row returns false with a resource message.
            var _Ret = false;
            qlmFloatingDataSet.ActivationLogDataTable _DataTable;

            userData1 = string.Empty;
            errorMsg = string.Empty;

            try
            {
                //get the entry for this license
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _db = ActivationLogAdapterBuilder.Create();
                // The adapter is built and connected by hand, the same way CreateDataSetAdapter
                // does it, and not through ActivationLogAdapterFactory.
                ActivationLogConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

                _DataTable = ActivationLogQuery.GetByNode(_db, nodeName);

                if (_DataTable != null && RowCounter.Count(RowAccessor.GetRows(_DataTable)) > 0)
                {
                    qlmFloatingDataSet.ActivationLogRow _Row = (qlmFloatingDataSet.ActivationLogRow)DataRowExtractor.GetRow(RowAccessor.GetRows(_DataTable), 0);

                    if (!NodeUserDataNullCheck.IsNull(_Row))
                    {
                        userData1 = UserDataDecoder.Decode(this, NodeUserDataReader.Get(_Row));
                        _Ret = true;
                    }
                }
                else
                {
                    errorMsg = StringResourceLookup.Get(591);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionMessageFormatter.GetMessage(ex);
            }
            return _Ret;
        }

        /// <summary>
        /// Similar to SetUserData1 but allows Node Name to be specified
        /// </summary>
        /// <param name="nodeName">Node name (or machine name).</param>
        /// <param name="userData1"></param>
        /// <param name="errorMsg">Error Message.</param>
        /// <returns>True if successfull, false otherwise.</returns>
        [SupportedOSPlatform("windows")]
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
        {
            // Stores encoded user data on the node's existing ActivationLog rows only; a node that
            // has never activated gets a false result and a resource message.
            errorMsg = string.Empty;
            var _Ret = false;

            try
            {
                //get the entry for this license
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _db = ActivationLogAdapterBuilder.Create();
                ActivationLogConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

                int _Result = NodeUserDataUpdater.Update(_db, UserDataEncoder.Encode(this, userData1), nodeName);

                if (_Result > 0)
                {
                    _Ret = true;
                }
                else
                {
                    errorMsg = StringResourceLookup.Get(5621);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ExceptionMessageFormatter.GetMessage(ex);
            }
            return _Ret;
        }

        [SupportedOSPlatform("windows")]
        private OleDbConnection CreateConnection()
        {
            // Creates an OLE DB connection. The provider text selects one of two connection-string
            // templates, each filled with the provider, dbPath and the password converted back to
            // plain text.
            OleDbConnection _Ret;

            _Ret = OleDbConnectionFactory.Create();

            bool _providerMatch = SingletonHolder024.Contains(ByteConverter.Convert(ProviderText.Get(this)), StringResourceLookup.Get(5392));

            if (_providerMatch)
            {
                ConnectionStringSetter.Set(_Ret, ArgFormatter.Format(StringResourceLookup.Get(5167), ProviderText.Get(this), dbPath, SecureStringBytesConverter.ToUnsecureString(_securePassword)));
                // The log entry is formatted with only the provider and path, so the password does
                // not reach the log. The two branches log with different codes, 30 and 35.
                DiagnosticLogger.Log(4, 30, StringResourceLookup.Get(5326), MessageFormatterEx.Format(StringResourceLookup.Get(5303), ProviderText.Get(this), dbPath));
            }
            else
            {
                ConnectionStringSetter.Set(_Ret, ArgFormatter.Format(StringResourceLookup.Get(4523), ProviderText.Get(this), dbPath, SecureStringBytesConverter.ToUnsecureString(_securePassword)));
                DiagnosticLogger.Log(4, 35, StringResourceLookup.Get(5326), MessageFormatterEx.Format(StringResourceLookup.Get(5303), ProviderText.Get(this), dbPath));
            }

            return _Ret;
        }

        /// <summary>
        /// Gets the database data for evaluating if the licensing is valid.
        /// </summary>
        /// <param name="_dbPathInDb"></param>
        /// <param name="_dbDecryptedPathInDb"></param>
        /// <param name="_activationKey"></param>
        /// <param name="_computerKey"></param>
        /// <param name="_computerID"></param>
        /// <param name="_errorMessage"></param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey,
            out string _computerKey, out string _computerID, out string _errorMessage)
        {
            // The version values read by DbInitChecker are discarded; callers that need them use
            // GetDbDataEx1.
            int _majorVersion;
            int _minorVersion;

            return DbInitChecker.ReadDbData(this, out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out _majorVersion, out _minorVersion, out _errorMessage);
        }

        [SupportedOSPlatform("windows")]
        public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb, out string _activationKey,
            out string _computerKey, out string _computerID, out int _majorVersion, out int _minorVersion, out string _errorMessage)
        {
            // Reads the first DbInfo row into the out values. Every output is preset to empty or
            // -1, so callers see those defaults on failure; an exception is logged and returns
            // false with its message.
            var _Result = false;
            qlmFloatingDataSet.DbInfoDataTable _DataTable;

            _dbPathInDb = String.Empty;
            _dbDecryptedPathInDb = String.Empty;
            _activationKey = String.Empty;
            _computerKey = String.Empty;
            _computerID = String.Empty;
            _errorMessage = String.Empty;
            _majorVersion = -1;
            _minorVersion = -1;

            try
            {
                var _db = DbInfoAdapterFactory.Create();
                OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

                _DataTable = DbInfoDataReader.GetData(_db);

                // True is returned whenever the table has rows, even if the first row comes back
                // null and the outputs keep their defaults.
                if (DbInfoRowCounter.Count(_DataTable) > 0)
                {
                    var _Row = (qlmFloatingDataSet.DbInfoRow)DataRowExtractor.GetRow(RowAccessor.GetRows(_DataTable), 0);

                    if (_Row != null)
                    {
                        _activationKey = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(4321))));
                        _computerKey = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(4149))));
                        _computerID = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(4264))));

                        // A null version column leaves that version at -1.
                        if (!MajorVersionNullCheck.IsNull(_Row))
                        {
                            _majorVersion = (int)RowValueReader.GetValue(_Row, StringResourceLookup.Get(4682));
                        }

                        if (!MinorVersionNullCheck.IsNull(_Row))
                        {
                            _minorVersion = (int)RowValueReader.GetValue(_Row, StringResourceLookup.Get(4702));
                        }

                        string _database;
                        // Both path outputs receive the same trimmed stored path.
                        _dbPathInDb = _database = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(4614))));
                        _dbDecryptedPathInDb = _database;
                    }
                    _Result = true;
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogger.Log(1, 10, StringResourceLookup.Get(4639), ExceptionMessageFormatter.GetMessage(ex));
                _errorMessage = ExceptionMessageFormatter.GetMessage(ex);
            }
            return _Result;
        }

        /// <summary>
        /// Chooses a provider by database kind. For a file whose extension matches a resource
        /// value, the first provider is tried, then the second if the first cannot connect. Any
        /// other file goes straight to the second. For a non-file database the third provider is
        /// set and false is returned without a connection test.
        /// </summary>
        private bool TrySelectProvider(string path)
        {
            bool _Ret = false;

            if (!ElevationCheck.IsAllowed())
                return false;

            if (FileDbCheck.IsFileDb(this, path))
            {
                string _extension = ByteConverter.Convert(FileExtensionGetter.Get(path));

                if (SingletonHolder210.Matches(_extension, StringResourceLookup.Get(60620)))
                {
                    DataProviderSetter.Set(this, StringResourceLookup.Get(59904));

                    // A successful connection keeps the first provider and returns at once; a
                    // failure falls through, and the second provider replaces it.
                    if (ConnectionTester.CanConnect(this, ProviderText.Get(this)))
                        return true;
                }

                DataProviderSetter.Set(this, StringResourceLookup.Get(59947));

                if (ConnectionTester.CanConnect(this, ProviderText.Get(this)))
                    _Ret = true;
            }
            else
            {
                DataProviderSetter.Set(this, StringResourceLookup.Get(58757));
            }

            return _Ret;
        }

        [SupportedOSPlatform("windows")]
        private bool CanOpenDatabase(string provider)
        {
            // Starts as true. It turns false only when reading DbInfo throws an exception with one
            // particular HResult; any other exception still leaves the result true.
            bool _Ret = true;

            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _db = DbInfoAdapterFactory.Create();
                try
                {
                    OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));
                    qlmFloatingDataSet.DbInfoDataTable _DataTable = DbInfoDataReader.GetData(_db);
                }
                finally
                {
                    // The adapter is disposed in a finally block, so it is released even when the
                    // read throws.
                    if (_db != null)
                        DisposeHelper.Dispose(_db);
                }
            }
            catch (Exception ex)
            {
                int _hresult = ExceptionHResultReader.GetHResult(ex);
                if (_hresult == -2146233079)
                    _Ret = false;
            }

            return _Ret;
        }

        [SupportedOSPlatform("windows")]
        private bool IsCorrectDb(out string message)
        {
            // Returns true only when the path stored in the first DbInfo row equals the current
            // dbPath. Each other case sets its own message: empty stored path, different path,
            // null row, no rows, or an exception.
            bool _Ret = false;
            message = string.Empty;

            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _db = DbInfoAdapterFactory.Create();
                OleDbConnectionAssigner.Assign(_db, ConnectionProvider.Get(this));

                qlmFloatingDataSet.DbInfoDataTable _DataTable = DbInfoDataReader.GetData(_db);

                if (DbInfoRowCounter.Count(_DataTable) > 0)
                {
                    var _Row = (qlmFloatingDataSet.DbInfoRow)DataRowExtractor.GetRow(RowAccessor.GetRows(_DataTable), 0);

                    if (_Row != null)
                    {
                        // The cached activation key, computer key and computer ID are overwritten
                        // from the row before the path is compared, so they change even when the
                        // path then fails to match.
                        activationKey = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(57388))));
                        computerKey = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(58558))));
                        computerID = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(58595))));

                        var _database = StringNormalizer.Trim(StringConverter.FromObject(RowValueReader.GetValue(_Row, StringResourceLookup.Get(57402))));

                        if (VersionStringChecker.IsNullOrEmpty(_database))
                        {
                            message = StringResourceLookup.Get(58314);
                        }
                        else if (StringComparer.Compare(_database, dbPath, true) == 0)
                        {
                            _Ret = true;
                        }
                        else
                        {
                            message = StringConcatenator.Concat(StringResourceLookup.Get(58036), _database);
                        }
                    }
                    else
                    {
                        message = StringResourceLookup.Get(64964);
                    }
                }
                else
                {
                    message = StringResourceLookup.Get(64986);
                }
            }
            catch (Exception ex)
            {
                message = ExceptionMessageFormatter.GetMessage(ex);
            }

            return _Ret;
        }

        /// <summary>
        /// Copies an ActivationLog row into a new NodeInfo. Nullable columns are copied only when
        /// they are not null, so absent values keep NodeInfo's defaults. A null row gives null; an
        /// exception part way through is swallowed and returns the partly filled object.
        /// </summary>
        private NodeInfo GetNodeInfo(qlmFloatingDataSet.ActivationLogRow row)
        {
            NodeInfo _nodeInfo = null;

            if (row != null)
            {
                try
                {
                    _nodeInfo = NodeInfoFactory.Create();

                    NodeNameSetter.Set(_nodeInfo, NodeNameReader.Get(row));

                    if (!LastActivityNullCheck.IsNull(row))
                        LastActivitySetter.Set(_nodeInfo, LastActivityReader.Get(row));

                    if (!NodeFieldNullCheck.IsNull(row))
                        NodeFieldSetter.Set(_nodeInfo, NodeFieldReader.Get(row));

                    if (!OfflineModeNullCheck.IsNull(row))
                        OfflineModeSetter.Set(_nodeInfo, OfflineModeReader.Get(row));

                    if (!OfflineDateNullCheck.IsNull(row))
                        OfflineDateSetter.Set(_nodeInfo, OfflineDateReader.Get(row));

                    if (!OfflineDurationNullCheck.IsNull(row))
                        OfflineDurationSetter.Set(_nodeInfo, OfflineDurationReader.Get(row));
                }
                catch { }
            }

            return _nodeInfo;
        }

        /// <summary>
        /// Finds this instance's node (_nodeName) in the ActivationLog and builds NodeInfo from its
        /// first row. Returns null when the elevation check fails, when there is no row, or on any
        /// exception.
        /// </summary>
        private NodeInfo GetCurrentNodeInfo()
        {
            NodeInfo _nodeInfo = null;

            if (!ElevationCheck.IsAllowed())
                return null;

            try
            {
                var _db = ActivationLogAdapterFactory.Create(this);
                qlmFloatingDataSet.ActivationLogDataTable _DataTable = ActivationLogQuery.GetByNode(_db, _nodeName);

                if (ActivationLogCounter.Count(_DataTable) > 0)
                {
                    var _Row = (qlmFloatingDataSet.ActivationLogRow)DataRowExtractor.GetRow(RowAccessor.GetRows(_DataTable), 0);
                    _nodeInfo = NodeInfoBuilder.Build(this, _Row);
                }
            }
            catch (Exception)
            {
            }

            return _nodeInfo;
        }

        /// <summary>
        /// This validates all entries in the DbInfo table (that includes verifying the time and date of the database server) and then other tables to
        /// indirectly verify the license, and checks whether a license is within the total limits of the current license.
        /// </summary>
        /// <param name="totalNumLicenses">Total number of licenses for this library instalation.</param>
        /// <param name="numActiveLicenses">Total number of licenses active at this time.</param>
        /// <param name="errorMsg">Error Message.</param>
        /// <returns>True if successful, False otherwise.</returns>
        /// <remarks></remarks>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            // Returns false without touching the database when the elevation check fails or no
            // activation key is cached; both cases set the same error text. The key is cached by
            // InitializeDb or IsCorrectDb.
            var _Ret = false;
            qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _db;

            errorMsg = string.Empty;
            numActiveLicenses = 0;
            totalNumLicenses = 0;

            if (!ElevationCheck.IsAllowed())
            {
                errorMsg = ValidationErrorText.Get();
                return false;
            }

            if (VersionStringChecker.IsNullOrEmpty(activationKey))
            {
                errorMsg = ValidationErrorText.Get();
                return false;
            }

            bool _WasOffline = false;

            // The cached activation key, computer key and computer ID are checked by the
            // validator; the offline flag it reports is not used here.
            if (LicenseKeyValidator.Validate(validator, activationKey, computerKey, computerID, ref _WasOffline, ref errorMsg))
            {
                totalNumLicenses = LicenseDetailsReader.GetNumLicenses(LicenseStoreAccessor.GetLicense(validator));

                _db = ActivationLogAdapterFactory.Create(this);

                // Seat totals come from the license held by the validator, while the active count
                // comes from the ActivationLog table, so the two can be compared by the caller.
                numActiveLicenses = (int)ActiveLicenseCounter.Count(_db);

                _Ret = true;
            }

            return _Ret;
        }

        [SupportedOSPlatform("windows")]
        private qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter CreateDataSetAdapter()
        {
            // Builds an ActivationLog adapter bound to this instance's current connection, so it
            // follows whatever provider, path and password are set at the time of the call.
            qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _adapter = ActivationLogAdapterBuilder.Create();

            ActivationLogConnectionAssigner.Assign(_adapter, ConnectionProvider.Get(this));

            return _adapter;
        }

        private bool IsLocalDbFile(string path)
        {
            // True at once when the provider contains a resource substring. Otherwise true only
            // when the path is non-empty, the file exists and its extension matches one of two
            // resource values.
            bool _Ret = SingletonHolder024.Contains(ByteConverter.Convert(ProviderText.Get(this)), StringResourceLookup.Get(64738));

            bool _fileExists = !_Ret && !VersionStringChecker.IsNullOrEmpty(path) && FileHelper.Exists(path);

            if (_fileExists)
            {
                string _extension = ByteConverter.Convert(FileExtensionGetter.Get(path));

                if (StringMatcher.IsMatch(_extension, StringResourceLookup.Get(64662)) || StringMatcher.IsMatch(_extension, StringResourceLookup.Get(64686)))
                {
                    _Ret = true;
                }
            }

            return _Ret;
        }

        private bool IsProviderMatch()
        {
            // True when the provider text contains one fixed resource substring; the path is not
            // looked at.
            bool _Ret = SingletonHolder024.Contains(ByteConverter.Convert(ProviderText.Get(this)), StringResourceLookup.Get(65371));
            return _Ret;
        }

        [SupportedOSPlatform("windows")]
        private bool UpgradeSchema()
        {
            // Adds any missing schema columns through a separate DbConnection built from the OLE
            // DB connection's info. The connection is closed in the finally block whatever
            // happens.
            bool _Ret = true;
            DbConnection _connection = null;

            try
            {
                try
                {
                    OleDbConnection _oleDbConnection = ConnectionProvider.Get(this);

                    _connection = DbConnectionFactory.Create(ConnectionInfo2.Get(_oleDbConnection));

                    if (_connection != null)
                        ConnectionOpener.Open(_connection);

                    // Writes a different trace line for file-based and server databases before the
                    // columns are checked.
                    if (FileDbCheck.IsFileDb(this, string.Empty))
                        TraceWriter.Write(StringResourceLookup.Get(65160));
                    else
                        TraceWriter.Write(StringResourceLookup.Get(65212));

                    string _message = string.Empty;

                    // Each result is combined with &=, so all five column checks run even after
                    // one fails, and a single failure makes the overall result false.
                    _Ret &= ColumnEnsurer.Ensure(this, StringResourceLookup.Get(65088), StringResourceLookup.Get(53086), StringResourceLookup.Get(53103), StringResourceLookup.Get(53008), true, _connection, ref _message);
                    _Ret &= ColumnEnsurer.Ensure(this, StringResourceLookup.Get(65088), StringResourceLookup.Get(53044), StringResourceLookup.Get(52977), "", true, _connection, ref _message);
                    _Ret &= ColumnEnsurer.Ensure(this, StringResourceLookup.Get(65088), StringResourceLookup.Get(63951), StringResourceLookup.Get(63593), "", true, _connection, ref _message);
                    _Ret &= ColumnEnsurer.Ensure(this, StringResourceLookup.Get(63520), StringResourceLookup.Get(61447), StringResourceLookup.Get(61565), "", true, _connection, ref _message);
                    _Ret &= ColumnEnsurer.Ensure(this, StringResourceLookup.Get(63520), StringResourceLookup.Get(61509), StringResourceLookup.Get(61565), "", true, _connection, ref _message);
                }
                catch (Exception ex)
                {
                    // Any exception while opening the connection or checking columns is logged and
                    // turns the result false.
                    DiagnosticLogger.Log(1, 10, StringResourceLookup.Get(52811), ExceptionMessageFormatter.GetMessage(ex));
                    _Ret = false;
                }
            }
            finally
            {
                if (_connection != null)
                    ConnectionCloser.Close(_connection);
            }

            return _Ret;
        }

        private bool EnsureColumn(string table, string column, string columnType, string defaultValue, bool allowNull, DbConnection connection, out string message)
        {
            bool _Ret = false;

            message = string.Empty;

            // A missing column is added, and success replaces the message with an "added" note. If
            // the add fails, the method returns false and keeps ColumnAdder's message.
            if (!ColumnChecker.Exists(connection, table, column, ref message))
            {
                _Ret = ColumnAdder.Add(connection, table, column, columnType, defaultValue, string.Empty, allowNull, ref message);

                if (_Ret)
                    message = MessageFormatterEx.Format(StringResourceLookup.Get(51195), table, column);
            }
            else
            {
                // An existing column counts as success, with its own message.
                message = MessageFormatterEx.Format(StringResourceLookup.Get(50740), table, column);
                _Ret = true;
            }

            return _Ret;
        }

        private int ReleaseExpiredActivations()
        {
            // Returns 0 when the elevation check fails, -1 when the scan finds nothing to release,
            // and otherwise the number of nodes passed to NodeReleaser.
            int _count = -1;

            if (!ElevationCheck.IsAllowed())
                return 0;

            // The release guard is switched off during the scan and restored in the finally block,
            // even when an error is rethrown.
            bool _previousGuard = ReleaseGuardReader.Get(this);
            ReleaseGuardWriter.Set(this, false);

            try
            {
                try
                {
                    // Expired node names are gathered first and released only after the scan, so
                    // no rows are deleted while the table is being enumerated.
                    List<string> _expiredNodes = SingletonHolder129.Create();

                    var _db = ActivationLogAdapterFactory.Create(this);
                    qlmFloatingDataSet.ActivationLogDataTable _DataTable = ActivationLogReader.GetData(_db);

                    if (ActivationLogCounter.Count(_DataTable) > 0)
                    {
                        IEnumerator _enum = DataRowEnumeratorFactory.Create(RowAccessor.GetRows(_DataTable));

                        try
                        {
                            while (EnumeratorMoveNext.Next(_enum))
                            {
                                var _Row = (qlmFloatingDataSet.ActivationLogRow)EnumeratorCurrent.Get(_enum);

                                DateTime _lastActivity = LastActivityReader.Get(_Row);
                                TimeSpan _elapsed = DateDifferenceCalculator.Subtract(DefaultDateTimeProvider.Now(), _lastActivity);
                                bool _released = false;

                                // A timeout of -1 disables the timeout check. Otherwise, for
                                // example, a timeout of 30 with last activity 45 minutes ago marks
                                // the node expired.
                                bool _timedOut = TimeoutReader.Get(this) != -1 && TimeSpanMinutes.Get(ref _elapsed) > TimeoutReader.Get(this);

                                if (_timedOut)
                                {
                                    SingletonHolder130.Add(_expiredNodes, NodeNameReader.Get(_Row));
                                    _released = true;
                                }

                                // The offline check applies only to rows not already marked, so no
                                // node is added twice. For example, a duration of 7 with an
                                // offline date 8 days ago releases it.
                                if (!_released && OfflineModeReader.Get(_Row))
                                {
                                    TimeSpan _offlineElapsed = DateDifferenceCalculator.Subtract(ClockProvider2.UtcNow(), OfflineDateReader.Get(_Row));

                                    if (TimeSpanDays.Get(ref _offlineElapsed) >= OfflineDurationReader.Get(_Row))
                                    {
                                        SingletonHolder130.Add(_expiredNodes, NodeNameReader.Get(_Row));
                                        _released = true;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            var disposable = _enum as IDisposable;
                            if (disposable != null)
                                DisposeHelper.Dispose(disposable);
                        }
                    }

                    if (ListCounter2.Count(_expiredNodes) > 0)
                    {
                        _count = ListCounter2.Count(_expiredNodes);
                        NodeReleaser.Release(this, _expiredNodes);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and rethrown, so the caller of this method sees the
                    // failure after the guard is restored.
                    DiagnosticLogger.Log(1, 20, StringResourceLookup.Get(49547), ExceptionMessageFormatter.GetMessage(ex));
                    throw;
                }
            }
            finally
            {
                ReleaseGuardWriter.Set(this, _previousGuard);
            }

            return _count;
        }

        /// <summary>
        /// Deletes the ActivationLog rows of each named node in list order through one adapter. An
        /// empty list deletes nothing. An exception is logged and rethrown, and deletions already
        /// made stay in place.
        /// </summary>
        private bool ReleaseNodes(List<string> nodeNames)
        {
            bool _Ret = false;

            if (!ElevationCheck.IsAllowed())
                return false;

            try
            {
                var _db = ActivationLogAdapterFactory.Create(this);
                List<string>.Enumerator _enum = SingletonHolder067.GetEnumerator(nodeNames);

                try
                {
                    while (SingletonHolder071.MoveNext(ref _enum))
                    {
                        string _node = SingletonHolder068.Current(ref _enum);
                        ActivationRecordDeleter.Delete(_db, _node);
                    }
                }
                finally
                {
                    // The list enumerator is disposed in a finally block, whether or not a delete
                    // fails.
                    _enum.Dispose();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogger.Log(1, 25, StringResourceLookup.Get(49267), ExceptionMessageFormatter.GetMessage(ex));
                throw;
            }

            return _Ret;
        }
    }
}
