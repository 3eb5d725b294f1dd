/*
 * Manages floating, shared-seat licenses kept in an OLE DB database, with one DbInfo registration
 * row and one ActivationLog row per node holding a seat. The constructors build the validator lv
 * from a license object or a settings file and record computerName and the node name; some of them
 * also open the database. InitializeDb then fixes dbPath and the password, reads the DbInfo row
 * and copies its keys into fields that ValidateLicense checks later. ActivateFloatingLicense,
 * IsFloatingLicenseActivated and ReleaseFloatingLicense read and write ActivationLog rows keyed by
 * node name, and the offline and per-node user-data methods update columns of those same rows. The
 * seat operations return early when AdminCheck.anhp() returns false, and many methods report
 * failure through a status, a false result or an out message.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Security;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM-visible floating license manager built on the qlmFloatingDataSet table adapters. State
    /// shared across calls lives in fields such as lv, dbPath, computerName and activationKey, and
    /// in _nodeName, which picks the ActivationLog row that node-specific methods act on.
    /// </summary>
    [ProgId("Bratelor.QlmFloatingLicenseMgrDb")]
    [Guid("41EF0AA7-C05A-4CCB-9C38-FBC2430755B5")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseMgrDb : QlmFloatingBase
    {
        private const string ComponentName = "QlmFloatingLicenseMgrDb";
        private string _reservedText = string.Empty;
        /// <summary>
        /// Holds the database password. InitializeDb and the settings-file constructor replace it,
        /// and CreateConnection turns it back into text through StaticHolder442.awpe when it builds
        /// the connection string.
        /// </summary>
        private SecureString _securePassword = SecureStringFactory.ashc();

        #region Constructors
        /// <summary>
        /// Uses the machine name as both computerName and the node name, so this node's
        /// ActivationLog row is keyed by this machine. The validator is built with options from
        /// ValidationOptionsFactory.ayjs(true, false) and AllowOlderVersion.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb()
        {
            computerName = MachineNameProvider.anbz();
            _nodeName = MachineNameProvider.anbz();
            lv = ValidatorFactory.ayjy(ValidationOptionsFactory.ayjs(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, FloatingContextProvider.ayju(this), FloatingNameProvider.ayjw(this));
            // SelfHolder0292.aysc(this) comes last in every constructor, after lv and the name
            // fields are assigned, so it receives a fully set instance.
            SelfHolder0292.aysc(this);
            return;

        }

        /// <summary>
        /// Wraps an existing license through SelfHolder0302.ayse rather than ValidatorFactory, so
        /// no version-handling option is passed. The node name comes from the caller, while
        /// computerName is still this machine's name.
        /// </summary>
        public QlmFloatingLicenseMgrDb(QlmLicense license, string nodeName)
        {
            lv = SelfHolder0302.ayse(license, false);

            computerName = MachineNameProvider.anbz();
            _nodeName = nodeName;

            SelfHolder0292.aysc(this);
        }

        /// <summary>
        /// Takes the same inputs as the previous constructor in reverse order. Here the validator
        /// is built through ValidatorFactory.ayjy with AllowOlderVersion and this instance's two
        /// provider values, as the default constructor does.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string nodeName, QlmLicense license)
        {
            lv = ValidatorFactory.ayjy(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, FloatingContextProvider.ayju(this), FloatingNameProvider.ayjw(this));
            computerName = MachineNameProvider.anbz();
            _nodeName = nodeName;
            SelfHolder0292.aysc(this);
            return;

        }

        /// <summary>
        /// Loads the license from the settings file after PathResolver.amzp resolves it. This
        /// constructor does not assign computerName.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string settingsFile, string nodeName)
        {
            QlmLicense objLicense = StaticHolder121.avqm(true);
            LicenseFileLoader.aykc(objLicense, PathResolver.amzp(settingsFile));
            // When SelfHolder0312.aysg returns a non-empty value from the license, that value is
            // turned into the database password. Any exception in that step is swallowed, and the
            // value from the field initializer is kept.
            bool blHasKey = !StringChecks.aelr(SelfHolder0312.aysg(objLicense));
            if (blHasKey)
            {
                try
                {
                    _securePassword = SelfHolder0322.aysi(this, SelfHolder0312.aysg(objLicense));
                }
                catch { }
            }
            lv = SelfHolder0302.ayse(objLicense, false);
            _nodeName = nodeName;
            SelfHolder0292.aysc(this);
        }

        /// <summary>
        /// Builds the license from the settings file, sets the provider and hands the path and
        /// password to DatabaseLoader.ayke in one step. The load's error message and installed flag
        /// go into locals that are then dropped, so the caller sees no failure from this
        /// constructor.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword,
            string dbProvider, string settingsFile, string nodeName)
        {
            string _errMssg;
            bool _installed;

            QlmLicense objLicense = StaticHolder121.avqm(true);
            LicenseFileLoader.aykc(objLicense, PathResolver.amzp(settingsFile));
            // A non-empty value from the license overrides the dbPassword argument. For example,
            // when aysg returns an empty string, the caller's password is used unchanged.
            bool blHasKey = !StringChecks.aelr(SelfHolder0312.aysg(objLicense));
            if (blHasKey)
                dbPassword = SelfHolder0312.aysg(objLicense);   // Use the firstPartKey as the password
            lv = SelfHolder0302.ayse(objLicense, false);
            SelfHolder0332.aysk(this, dbProvider);
            // The provider and node name are set before the load, which receives this instance and
            // so sees them. The load runs only when AdminCheck.anhp() returns true; otherwise
            // DatabaseLoader.ayke is skipped entirely.
            _nodeName = nodeName;
            // Open the Db
            if (AdminCheck.anhp())
                DatabaseLoader.ayke(this, dbPath, dbPassword, false, out _installed, out _errMssg);
            SelfHolder0292.aysc(this);
        }

        /// <summary>
        /// Takes the license object directly and uses the password argument as given. Unlike the
        /// settings-file variant, it calls DatabaseLoader.ayke without the AdminCheck.anhp() gate.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public QlmFloatingLicenseMgrDb(string dbPath, string dbPassword,
            string dbProvider, QlmLicense license, string nodeName)
        {
            string _errMssg;
            bool _installed;

            lv = SelfHolder0302.ayse(license, false);
            _nodeName = nodeName;
            SelfHolder0332.aysk(this, dbProvider);

            // Open the Db
            DatabaseLoader.ayke(this, dbPath, dbPassword, false, out _installed, out _errMssg);
            SelfHolder0292.aysc(this);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Refreshes the computer name and clears the stored setting.
        /// </summary>
        private void ResetComputerInfo()
        {
            // Refreshes computerName from the machine name, then writes an empty string through
            // ConfigWriter.axim to the target read from lv's settings.
            computerName = MachineNameProvider.anbz();
            ConfigWriter.axim(EncryptionSettingsReader.axvu(lv), string.Empty);
        }

        /// <summary>
        /// Create a secure password from a string.
        /// </summary>
        /// <param name="passwordStr">The source string.</param>
        /// <returns>Returns a secure password equivalent of the given string.</returns>
        private SecureString CreateSecurePassword(string passwordStr)
        {
            #region Sanity check
            // A null input throws. An empty string passes this check and yields a SecureString
            // with no characters appended.
            if (passwordStr == null)
                throw InstanceHolder508.CreateArgumentNullException("password");
            #endregion

            SecureString securePwd;
            int index;
            char ch;

            // Characters are appended one at a time in index order, from 0 up to the length
            // StringLengthReader.aedx reports. For example, "ab" appends 'a' and then 'b'.
            securePwd = SecureStringFactory.ashc();
            for (index = 0; index < StringLengthReader.aedx(passwordStr); index++)
            {
                ch = Holder456.ageb(passwordStr, index);
                gsi.ashg(securePwd, ch);
            }
            // gsp.ashu is applied after the last character and before the string is returned.
            gsp.ashu(securePwd);
            return securePwd;
        }

        
        #endregion

        #region IQlmActivationMgr members

        /// <summary>
        /// Gets the node name of this machine
        /// </summary>
        public override String NodeName
        {
            // GetNodeInfo and SetOfflineModeEx use _nodeName as the key to this node's
            // ActivationLog row. NodeName, GetFloatingNodeName and SetFloatingNodeName all read or
            // write this one field.
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        /// <summary>
        /// Returns the node name of this machine
        /// </summary>
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Sets the node name of this machine
        /// </summary>
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        /// Sets the official QLM License object used to secure the component.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // The cast means an IQlmLicense that is not a QlmLicense throws
                // InvalidCastException. The current lv object stays in place and receives the
                // license through LicenseAssigner.axyg.
                LicenseAssigner.axyg(lv, (QlmLicense)value);
            }
        }

        /// <summary>
        /// Sets the QLM License file associated with this component.  This method allows
        /// Activation to work for un-secured components.
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                // Unlike the QlmLicenseObject setter, this reassigns lv to whatever
                // LicenseSerializer.aykg builds from the loaded file.
                QlmLicense objLicense = StaticHolder121.avqm(true);
                LicenseFileLoader.aykc(objLicense, PathResolver.amzp(value));
                lv = LicenseSerializer.aykg(objLicense);
            }
        }
        /// <summary>
        /// Identifies the type of backend db that the component is using, e.g. Ms Access or Sql Server
        /// </summary>
        public override FloatingDbType DbType
        {
            get
            {
                FloatingDbType dbType;
                // Only a provider equal to the lookup value counts as Access; every other provider
                // is reported as DbSql.
                if (Holder581.StringEquals(Holder250.afof(jui.aykw(this)), StringTable.Lookup(124961)))
                    dbType = FloatingDbType.DbMsAccess;
                else
                    dbType = FloatingDbType.DbSql;

                return dbType;
            }
        }

        /// <summary>
        /// Returns the current Activation Key for the component.
        /// </summary>
        public override string GetActivationKey()
        {
            string dbPathInDb, decryptedDbPath,
                activationKeyInDb, computerKeyInDb, computerIDInDb,
                _activationKey;
            string errorMessage;

            // The key is read from the database on each call, not from the activationKey field
            // that InitializeDb sets. An empty string is returned when AdminCheck.anhp() is false
            // or when ActivationKeyReader.ayki fails.
            if (AdminCheck.anhp())
            {
                #region Retrieve the keys from the db.
                if (!ActivationKeyReader.ayki(this, out dbPathInDb, out decryptedDbPath, out activationKeyInDb, out computerKeyInDb, out computerIDInDb, out errorMessage))
                {
                    _activationKey = string.Empty;
                }
                else
                    _activationKey = activationKeyInDb;
                #endregion
            }
            else
            {
                _activationKey = (string.Empty);
            }
            return _activationKey;
        }


        /// <summary>
        /// Initialize the Db
        /// </summary>
        /// <param name="dbPath">Path to the database</param>
        /// <param name="dbPassword">Password to open the database</param>
        /// <param name="registerDb"></param>
        /// <param name="licenseRegistered"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb,
            out bool licenseRegistered, out string errorMessage)
        {
            // The outputs start cleared, so every early return and caught exception leaves
            // licenseRegistered false. An empty dbPath returns false without setting errorMessage.
            licenseRegistered = false;
            errorMessage = string.Empty;
            bool blReturn = false;

            if (StringChecks.aelr(dbPath))
                return false;

            // Any exception below is caught, logged and returned as errorMessage with a false
            // result. This includes the ones thrown on purpose for a missing or read-only file and
            // for an unregistered database.
            try
            {
                string _dbPath = PathResolver.amzp(dbPath);
                #region Sanity checks for MS Access Db
                // These checks apply only when SelfHolder0342.aysm accepts the path. The file must
                // already exist and must not have the ReadOnly attribute; a read-only file fails
                // here before any field is changed.
                if (SelfHolder0342.aysm(this, _dbPath))
                {
                    if (!Holder048.aeyr(_dbPath))  // No need to create a Db if it doesn't exist.
                    {
                        throw Holder374.afxt(MessageFormatter2.aepn(juc.aykk(), _dbPath));

                    }
                    // This db has to have write permissions. That is, it cannot be a read-only
                    if ((FileAttributeReader.allz(_dbPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        throw Holder374.afxt(MessageFormatter2.aepn(DbPathLabel.aykm(), _dbPath));
                    }
                }
                #endregion

                // dbPath is stored before the password and the reads below, and CreateConnection
                // builds its connection string from this field. A later failure leaves dbPath set
                // to the new path.
                this.dbPath = _dbPath;

                string dbPathInDb, decryptedDbPathInDb, activationKey, computerKey, computerID, dbErrorMessage;
                int majorVersion, minorVersion;

                // The password and the path passed to SelfHolder0362.aysq are both set before
                // jug.ayks reads the database parameters.
                _securePassword = SelfHolder0352.ayso(dbPassword);
                SelfHolder0362.aysq(this, _dbPath);

                #region Retrieve Db parameters
                // A failed read is an error unless registerDb is true. In that case execution
                // continues and the registration block below inserts or updates the DbInfo row.
                if (!jug.ayks(this, out dbPathInDb, out decryptedDbPathInDb, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out dbErrorMessage))
                {
                    #region Install database

                    if (!registerDb)
                    {
                        throw Holder374.afxt(ErrorFormatter.aent(juh.ayku(), dbPath, jui.aykw(this)));
                    }
                    #endregion
                }
                else
                {
                    // Only a non-empty stored activation key marks the license as registered. In
                    // that case the keys and both version numbers are copied into fields, and the
                    // versions are pushed into lv for later validation.
                    licenseRegistered = !StringChecks.aelr(activationKey);
                    if (licenseRegistered)
                    {
                        this.activationKey = activationKey;
                        this.computerKey = computerKey;
                        this.computerID = computerID;
                        this.majorVersion = majorVersion;
                        this.minorVersion = minorVersion;
                        juj.ayky(lv, this.majorVersion);
                        juk.ayla(lv, this.minorVersion);
                    }
                }
                // SelfHolder0372.ayss runs after both branches, whether or not the parameters
                // could be read.
                SelfHolder0372.ayss(this);
                #endregion

                #region Register database if not registered.
                // When registerDb is false, reaching this point counts as success. Each DbInfo
                // adapter is created first and then given the connection from
                // SelfHolder0392.aysw(this).
                if (registerDb)
                {
                    qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
                    SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));
                    int? numRows = SelfHolder0412.ayta(_ta);
                    // A new row is inserted when the row count is 0 and NullableIntChecker.aljh
                    // also holds; the single & evaluates both checks. Otherwise the existing row's
                    // path is updated. The result is true only when at least one row changed.
                    if (dga.aljf(ref numRows) == 0 & NullableIntChecker.aljh(ref numRows))
                    {
                        // The inserted row carries empty activation key, computer key and computer
                        // ID, the resolved path and this instance's two provider values, in the
                        // same argument order RegisterLicense uses.
                        blReturn = SelfHolder0422.aytc(_ta, 0, StringTable.Lookup(125809), new DateTime?(Holder094.afcf()), string.Empty,
                            string.Empty, string.Empty, _dbPath, FloatingContextProvider.ayju(this), FloatingNameProvider.ayjw(this)) > 0;
                    }
                    else
                        blReturn = SelfHolder0432.ayte(_ta, _dbPath) > 0;
                }
                else
                    blReturn = true;
                #endregion

                // juq.aylm runs only after a successful initialisation.
                if (blReturn)
                {
                    juq.aylm(this);
                }
            }
            catch (System.Exception ex)
            {
                // The log entry uses the same text that is returned in errorMessage.
                StaticHolder118.avqg(1, 5, "QlmFloatingLicenseMgr.InitializeDb()", Holder108.afdh(ex));
                errorMessage = Holder108.afdh(ex);
            }
            return blReturn;
        }

        /// <summary>
        /// Registers the license in the floating license db
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <returns></returns>
        [SupportedOSPlatform("windows")]
        public override bool RegisterLicense(string activationKey,
            string computerKey, string computerID)
        {
            // Inserts the keys when the DbInfo table has no rows, and otherwise overwrites the
            // keys on the existing data. Each value passes through StringNormalizer.ahpz first.
            // Exceptions from the adapter are not caught here and reach the caller.
            bool result = false;
            bool blFoundLicense = false;

            int rowsAffected;

            #region Add new license
            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
            SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));

            qlmFloatingDataSet.DbInfoDataTable _dbInfoTable = SelfHolder0442.aytg(_ta);

            rowsAffected = 0;
            // The row count decides between insert and update. For example, an empty table gives a
            // count of 0, so a new row is inserted that records the current dbPath.
            blFoundLicense = Holder389.afyx(Holder391.afzb(_dbInfoTable)) != 0;
            if (!blFoundLicense)
            {
                rowsAffected = SelfHolder0422.aytc(_ta, 0, StringTable.Lookup(123438), new DateTime?(Holder094.afcf()),
                    StringNormalizer.ahpz(activationKey), StringNormalizer.ahpz(computerKey), StringNormalizer.ahpz(computerID),
                    StringNormalizer.ahpz(dbPath), FloatingContextProvider.ayju(this), FloatingNameProvider.ayjw(this));
            }
            else // Update license
            {
                rowsAffected = SelfHolder0452.ayti(_ta, StringNormalizer.ahpz(activationKey),
                    StringNormalizer.ahpz(computerKey), StringNormalizer.ahpz(computerID), FloatingContextProvider.ayju(this), FloatingNameProvider.ayjw(this));
            }

            // rowsAffected stays 0 when neither call changes a row, which makes the result false.
            result = (rowsAffected > 0);
            #endregion

            return result;
        }

        /// <summary>
        /// Unregisters the license
        /// </summary>
        /// <returns>Returns true if succesful, false otherwise.</returns>
        [SupportedOSPlatform("windows")]
        public override bool UnregisterLicense()
        {
            // Clears the registration. An empty table gets a new row with empty keys and path and
            // -1 for both provider values; an existing row has its keys emptied and those values
            // set to -1.
            int rowsAffected;

            qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
            SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));
            qlmFloatingDataSet.DbInfoDataTable _dbInfoTable = SelfHolder0442.aytg(_ta);

            rowsAffected = 0;
            bool blFoundLicense = Holder389.afyx(Holder391.afzb(_dbInfoTable)) != 0;
            if (!blFoundLicense)
            {
                rowsAffected = SelfHolder0422.aytc(_ta, 0, StringTable.Lookup(124286), new DateTime?(Holder094.afcf()),
                    string.Empty, string.Empty, string.Empty, string.Empty, -1, -1);
            }
            else // Update license
            {
                rowsAffected = SelfHolder0452.ayti(_ta, string.Empty,
                    string.Empty, string.Empty, -1, -1);
                // SelfHolder0432.ayte, which InitializeDb calls with the database path, is called
                // here with an empty string, and only after the key update changed a row. Its own
                // count does not affect the result.
                if (rowsAffected > 0)
                    SelfHolder0432.ayte(_ta, string.Empty);
            }

            return (rowsAffected > 0);
        }

        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            // One timestamp is taken at the start, so every row written in this call records the
            // same activation time.
            DateTime _activationDate = Holder094.afcf();
            message = string.Empty;

            int totalSeats, seatsInUse;

            qlmFloatingDataSet.ActivationLogDataTable _activeLicenses;

            #region Repropt check
            // A false AdminCheck.anhp() and a failed SelfHolder0462.aytk both return DbNotFound.
            // Only aytk's failure fills the message.
            if (!AdminCheck.anhp())
            {
                return QlmActivationStatus.DbNotFound;
            }

            if (!SelfHolder0462.aytk(this, out message))
            {
                return QlmActivationStatus.DbNotFound;
            }
            #endregion

            #region Make sure we can connect to the floating db
            // jvb.aymi supplies the seat total and the seats in use for the check below. If it
            // fails, the call returns InvalidLicense with jvb's message.
            if (!jvb.aymi(this, out totalSeats, out seatsInUse, out message))
            {
                return QlmActivationStatus.InvalidLicense;
            }
            #endregion

            QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);
            _activeLicenses = SelfHolder0482.ayto(_ta, nodeName);

            // An existing row for nodeName means the node already holds a seat. This branch never
            // takes a second seat and always ends with AlreadyActivated.
            if (SelfHolder0492.aytq(_activeLicenses) > 0)
            {
                qlmFloatingDataSet.ActivationLogRow row = (qlmFloatingDataSet.ActivationLogRow)Holder392.afzd(Holder391.afzb(_activeLicenses), 0);
                if (row != null)
                {
                    NodeInfo nodeInfo = SelfHolder0502.ayts(this, row);
                    // When NodeInfoChecker.aymo holds, the row is refreshed only if
                    // OfflineStateChecker.axxm succeeds, after OfflineSwitch.ayoa is called with
                    // false and -1. When aymo does not hold, the row is refreshed directly with
                    // the activation time, false, DateTime.MinValue and -1.
                    if (NodeInfoChecker.aymo(nodeInfo))
                    {
                        if (OfflineStateChecker.axxm(this, NodeAddressResolver.aymq(nodeInfo), NodeIdResolver.ayms(nodeInfo), out int offlineDuration, out string errMessage))
                        {
                            OfflineSwitch.ayoa(this, false, -1, out string switchMessage);
                            SelfHolder0512.aytu(_ta, new DateTime?(_activationDate), new bool?(false),
                                new DateTime?(DateTime.MinValue), (int?)(-1), nodeName);
                        }
                    }
                    else
                        SelfHolder0512.aytu(_ta, new DateTime?(_activationDate), new bool?(false),
                            new DateTime?(DateTime.MinValue), (int?)(-1), nodeName);
                }
                // The message is formatted with computerName, not with nodeName.
                message = MessageFormatter2.aepn(jvd.aymm(), computerName);
                return QlmActivationStatus.AlreadyActivated;
            }

            #region Check to see if floating nodes are exhausted.
            // SelfHolder0522.aytw is consulted only when the seats in use have reached the total,
            // and its result is subtracted. Example: total 10 with 7 in use gives 7 < 10, so a
            // seat is granted. With 10 in use, aytw returning 2 gives 8 < 10 and a seat; aytw
            // returning 0 gives NoMoreLicenses.
            int numLicensesInUse = 0;
            if (!(seatsInUse < totalSeats))
                numLicensesInUse = SelfHolder0522.aytw(this);
            if ((seatsInUse - numLicensesInUse) < totalSeats)
            {
                // The new row records computerName and nodeName, the same time in two date
                // columns, 1, an empty string, false and DateTime.MinValue. An insert that changes
                // no rows maps to FailedToActivate.
                if (SelfHolder0532.ayty(_ta, computerName, nodeName, new DateTime?(_activationDate), 
                    new DateTime?(_activationDate), new int?(1), string.Empty, new bool?(false), 
                    new DateTime?(DateTime.MinValue)) > 0)
                {
                    message = MessageFormatter2.aepn(jvj.aymy(), computerName);
                    return QlmActivationStatus.Activated;
                }
                else
                    return QlmActivationStatus.FailedToActivate;
            }
            else
            {
                message = MessageFormatter2.aepn(jvk.ayna(), (object)totalSeats);
                return QlmActivationStatus.NoMoreLicenses;
            }
            #endregion
        }

        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool blReturn = false;

            message = string.Empty;
            if (!AdminCheck.anhp())
            {
                return false;
            }

            // When jvl.aync returns true, the release is refused with jvm's message and the call
            // returns false.
            if (jvl.aync(this, out bool checkResult, out string checkMessage))
            {
                message = jvm.ayne();
                return false;
            }

            try
            {
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);
                // The row count from SelfHolder0542.ayua decides the result: above 0 is true and 0
                // is false, each with its own message built from computerName. Exceptions become a
                // message and a false result.
                int rowsAffected = SelfHolder0542.ayua(_ta, nodeName);
                blReturn = (rowsAffected > 0);
                if (blReturn)
                    message = MessageFormatter2.aepn(jvo.ayni(), computerName);
                else
                    message = MessageFormatter2.aepn(jvp.aynk(), computerName);
            }
            catch (System.Exception ex)
            {
                message = ErrorFormatter.aent(SelfHolder0552.ayuc(), computerName, Holder108.afdh(ex));
            }

            return blReturn;
        }

        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            // Read-only check: the result is AlreadyActivated when any ActivationLog row matches
            // nodeName, and NotActivated otherwise. Unlike ActivateFloatingLicense, it does not
            // call jvb.aymi and changes no row.
            QlmActivationStatus activationStatus = QlmActivationStatus.NotActivated;
            message = string.Empty;

            qlmFloatingDataSet.ActivationLogDataTable _activeLicenses;
            #region Repropt check
            if (!AdminCheck.anhp())
            {
                return QlmActivationStatus.DbNotFound;
            }
            if (!SelfHolder0462.aytk(this, out message))
            {
                return QlmActivationStatus.DbNotFound;
            }
            #endregion
            QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);
            _activeLicenses = SelfHolder0482.ayto(_ta, nodeName);

            if (SelfHolder0492.aytq(_activeLicenses) > 0)
            {
                message = MessageFormatter2.aepn(jvd.aymm(), nodeName);
                activationStatus = QlmActivationStatus.AlreadyActivated;
            }
            else
                message = MessageFormatter2.aepn(jvr.ayno(), nodeName);

            return activationStatus;
        }

        public override string GetActivatedLicenses(out string message)
        {
            // Returns an XML string covering every ActivationLog row. The result is empty when the
            // check fails, when no rows exist or when an exception occurs; only in the last case
            // does message hold the exception text.
            string activeLicenses = string.Empty;
            message = string.Empty;

            if (!AdminCheck.anhp())
            {
                return string.Empty;
            }

            #region Repropt check.
            try
            {
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);
                // A null adapter produces an error message naming dbPath and the provider instead
                // of XML.
                if (_ta != null)
                {
                    qlmFloatingDataSet.ActivationLogDataTable _activeLicenses = SelfHolder0562.ayue(_ta);

                    if ((_activeLicenses != null) && (Holder389.afyx(Holder391.afzb(_activeLicenses)) > 0))
                    {
                        IsXmlArgument xmlDoc = SelfHolder0572.ayug();
                        SelfHolder0582.ayui(xmlDoc, StringTable.Lookup(124111));

                        // One element is written per row. ayui is called once before the loop and
                        // once per row, and ayus is called once per row and once after the loop,
                        // so every ayui call is matched.
                        foreach (qlmFloatingDataSet.ActivationLogRow _row in Holder391.afzb(_activeLicenses))
                        {
                            SelfHolder0582.ayui(xmlDoc, StringTable.Lookup(119087));
                            SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119160),
                                StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_row, StringTable.Lookup(119107)))));

                            // This date column is cast directly, so a null value here throws
                            // InvalidCastException. The whole call then returns an empty string
                            // with the exception text in message.
                            DateTime firstDate = (DateTime)Holder393.afzf(_row, StringTable.Lookup(119159));
                            SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119159),
                                DateFormatter.ahjd(ref firstDate, StringTable.Lookup(119114), Holder290.afrh()));

                            // Nullable columns get fixed placeholders: a lookup string for this
                            // column, DateTime.MinValue formatted the same way for the second
                            // date, and another lookup string for the integer column.
                            if (!SelfHolder0602.ayum(_row))
                                SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119275),
                                    ValueConverter3.aeet(Holder393.afzf(_row, StringTable.Lookup(119275))));
                            else
                                SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119275), StringTable.Lookup(119283));

                            if (!SelfHolder0612.ayuo(_row))
                            {
                                DateTime secondDate = (DateTime)Holder393.afzf(_row, StringTable.Lookup(119293));
                                SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119293),
                                    DateFormatter.ahjd(ref secondDate, StringTable.Lookup(119114), Holder290.afrh()));
                            }
                            else
                            {
                                DateTime minDate = DateTime.MinValue;
                                SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119293),
                                    DateFormatter.ahjd(ref minDate, StringTable.Lookup(119114), Holder290.afrh()));
                            }

                            if (!SelfHolder0622.ayuq(_row))
                            {
                                // The integer is formatted through Holder473.agfj only when its
                                // column is not null.
                                int offlineValue = (int)Holder393.afzf(_row, StringTable.Lookup(119256));
                                SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119256), Holder473.agfj(ref offlineValue));
                            }
                            else
                                SelfHolder0592.ayuk(xmlDoc, StringTable.Lookup(119256), StringTable.Lookup(120819));

                            SelfHolder0632.ayus(xmlDoc);
                        }
                        SelfHolder0632.ayus(xmlDoc);

                        // ayuu produces the returned text after the final ayus call.
                        activeLicenses = SelfHolder0642.ayuu(xmlDoc);
                    }
                }
                else
                    message = ErrorFormatter.aent(juh.ayku(), dbPath, jui.aykw(this));
            }
            catch (System.Exception ex)
            {
                message = Holder108.afdh(ex);

                // The log entry repeats the exception text that is returned in message.
                StaticHolder118.avqg(4, 40, "QlmFloatingLicenseMgr.GetActivatedLicenses()", Holder108.afdh(ex));
            }
            #endregion

            return activeLicenses;
        }

        public override bool IsDbFileValid(string dbFile)
        {
            // Accepts the input when the value LogFileResolver.alrb returns for it matches
            // ".accdb" or ".mdb", compared with the flag set to true. Any other value is reported
            // as invalid.
            bool blValid = (
                0 == StringComparer.StringCompare(LogFileResolver.alrb(dbFile), ".accdb", true) ||
                0 == StringComparer.StringCompare(LogFileResolver.alrb(dbFile), ".mdb", true)
                );
            return blValid;
        }

        /// <summary>
        /// Used by Qlm Server to determine if the user has enabled offline mode.
        /// </summary>
        /// <param name="wasOffline">Returns true if the client/license was offline previously.</param>
        /// <param name="errorMessage"></param>
        /// <returns>Returns true if successfull, false otherwise.</returns>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            // Returns true at once when OnlineStatusReader.ayny succeeds, with wasOffline taken
            // from it. Otherwise it reads this node's data through SelfHolder0652.ayuw and, if
            // NodeInfoChecker.aymo holds, returns the negation of OfflineStateChecker.axxm. A
            // missing node, a false check or any exception gives false.
            bool blReturn = false;

            NodeInfo objNodeInfo;
            bool blIsInOffline;
            errorMessage = string.Empty;
            wasOffline = false;

            try
            {
                if (OnlineStatusReader.ayny(this, out wasOffline, out errorMessage))
                {
                    blReturn = true;
                }
                else
                {
                    objNodeInfo = SelfHolder0652.ayuw(this);
                    if (objNodeInfo != null)
                    {
                        blIsInOffline = NodeInfoChecker.aymo(objNodeInfo);

                        if (blIsInOffline)
                        {
                            int floatingLicenseType;
                            blReturn = !OfflineStateChecker.axxm(this, NodeAddressResolver.aymq(objNodeInfo), NodeIdResolver.ayms(objNodeInfo),
                                out floatingLicenseType, out errorMessage);
                        }
                    }
                }
            }
            catch (System.Exception)
            { }


            return blReturn;
        }

        /// <summary>
        /// Remote method used to toggle offline license for the license.
        /// </summary>
        /// <param name="offline">true/false</param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Passes the maximum duration derived from lv's settings as the duration, so this
            // overload always requests the full allowed period.
            return OfflineModeSetter.axvg(this, offline, OfflineDurationCalculator.agqr(EncryptionSettingsReader.axvu(lv)), out errorMessage);
        }

        /// <summary>
        /// Set offline mode with offline duration overload
        /// </summary>
        /// <param name="offline"></param>
        /// <param name="offlineDuration"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool blReturn = false;
            errorMessage = string.Empty;
            if (!AdminCheck.anhp())
            {
                return false;
            }

            try
            {
                // A request above the cap is lowered to it: with a cap of 30, a request of 45
                // becomes 30 and a request of 10 stays 10. Values at or below the cap, including
                // negative ones, pass unchanged.
                if (offlineDuration > OfflineDurationCalculator.agqr(EncryptionSettingsReader.axvu(lv)))
                {
                    offlineDuration = OfflineDurationCalculator.agqr(EncryptionSettingsReader.axvu(lv));
                }

                // The ActivationLog row for _nodeName is updated only after OfflineSwitch.ayoa
                // succeeds. The result is true only when that update changes at least one row.
                if (OfflineSwitch.ayoa(this, offline, offlineDuration, out errorMessage))
                {
                    QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta =
                        SelfHolder0472.aytm(this);

                    int rowsAffected = SelfHolder0662.ayuy(_ta, new bool?(offline), new DateTime?(Holder094.afcf()),
                                       new int?(offlineDuration), _nodeName);
                    blReturn = (rowsAffected > 0);
                }
            }
            catch (Exception ex)
            {
                // The exception text is combined with any message ayoa had already set.
                errorMessage = Holder242.afnp(errorMessage, Holder108.afdh(ex));
            }
            return blReturn;
        }

        /// <summary>
        /// Gets the licensee's extra user data embedded in the database.
        /// </summary>
        /// <param name="userData1">The extra user data embedded in the database.</param>
        /// <param name="errorMsg">If false is returned, this will contain an error
        /// message as to why.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        [SupportedOSPlatform("windows")]
        public override bool GetUserData1(out string userData1, out string errorMsg)
        {
            // Reads the first DbInfo row. An empty or null table sets a lookup message, while a
            // row that SelfHolder0682.ayvc flags returns false with an empty errorMsg. A stored
            // value passes through UserDataDecoder.ayoi before it is returned.
            userData1 = string.Empty;
            errorMsg = string.Empty;
            bool result = false;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
                SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));
                qlmFloatingDataSet.DbInfoDataTable _dbTable = SelfHolder0672.ayva(_ta);

                int numRows = (_dbTable == null) ? 0 : Holder389.afyx(Holder391.afzb(_dbTable));
                if (numRows > 0)
                {
                    qlmFloatingDataSet.DbInfoRow _dbRow = (qlmFloatingDataSet.DbInfoRow)Holder392.afzd(Holder391.afzb(_dbTable), 0);
                    if (!SelfHolder0682.ayvc(_dbRow))
                    {
                        userData1 = UserDataDecoder.ayoi(this, SelfHolder0692.ayve(_dbRow));
                        result = true;
                    }
                }
                else
                    errorMsg = StringTable.Lookup(117357);
            }
            catch (System.Exception ex)
            {
                errorMsg = Holder108.afdh(ex);
            }
            return result;
        }

        /// <summary>
        /// Sets the licensee's extra user data embedded in the database.
        /// </summary>
        /// <param name="userData1">The extra user data embedded in the database.</param>
        /// <param name="errorMsg">If false is returned, this will contain an error
        /// message as to why.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        [SupportedOSPlatform("windows")]
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool blReturn = false;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
                SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));

                // The value passes through UserDataSanitizer.ayoo and is written together with the
                // current time. If no row changes, the fixed error text is returned.
                if (SelfHolder0702.ayvg(_ta, UserDataSanitizer.ayoo(this, userData1), new DateTime?(Holder094.afcf())) > 0)
                    blReturn = true;
                else
                    errorMsg = "Unable to update database with the user data.";
            }
            catch (System.Exception ex)
            {
                errorMsg = Holder108.afdh(ex);
            }
            return blReturn;
        }

        /// <summary>
        /// Gets the extra user data stored for a node.
        /// </summary>
        /// <param name="nodeName">The node whose user data is read.</param>
        /// <param name="userData1">The extra user data stored for the node.</param>
        /// <param name="errorMsg">If false is returned, this will contain an error
        /// message as to why.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            // Follows the same pattern as GetUserData1, but on the ActivationLog rows for
            // nodeName, using the first match. A node with no row gets a lookup message.
            userData1 = string.Empty;
            errorMsg = string.Empty;
            bool result = false;
            try
            {
                QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta =
                    SelfHolder0712.ayvi();
                SelfHolder0722.ayvk(_ta, SelfHolder0392.aysw(this));

                qlmFloatingDataSet.ActivationLogDataTable _dbTable = SelfHolder0482.ayto(_ta, nodeName);

                int numRows = ((_dbTable == null) ? 0 : Holder389.afyx(Holder391.afzb(_dbTable)));
                if (numRows > 0)
                {
                    qlmFloatingDataSet.ActivationLogRow _dbRow = (qlmFloatingDataSet.ActivationLogRow)Holder392.afzd(Holder391.afzb(_dbTable), 0);
                    if (!SelfHolder0732.ayvm(_dbRow))
                    {
                        userData1 = UserDataDecoder.ayoi(this, SelfHolder0742.ayvo(_dbRow));
                        result = true;
                    }
                }
                else
                    errorMsg = StringTable.Lookup(117424);
            }
            catch (System.Exception ex)
            {
                errorMsg = Holder108.afdh(ex);
            }
            return result;
        }

        /// <summary>
        /// Sets the extra user data stored for a node.
        /// </summary>
        /// <param name="nodeName">The node whose user data is written.</param>
        /// <param name="userData1">The extra user data to store for the node.</param>
        /// <param name="errorMsg">If false is returned, this will contain an error
        /// message as to why.</param>
        /// <returns>Returns true if successful, false otherwise.</returns>
        [SupportedOSPlatform("windows")]
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMsg)
        {
            errorMsg = string.Empty;
            bool blReturn = false;
            try
            {
                QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta =
                    SelfHolder0712.ayvi();
                SelfHolder0722.ayvk(_ta, SelfHolder0392.aysw(this));

                // A node without a row has nothing to update, so the call fails with a lookup
                // message and does not create a row.
                if (SelfHolder0752.ayvq(_ta, UserDataSanitizer.ayoo(this, userData1), nodeName) > 0)
                    blReturn = true;
                else
                    errorMsg = StringTable.Lookup(117812);
            }
            catch (System.Exception ex)
            {
                errorMsg = Holder108.afdh(ex);
            }
            return blReturn;
        }

        #endregion

        [SupportedOSPlatform("windows")]
        private OleDbConnection CreateConnection()
        {
            // Picks one of two connection-string formats by comparing the provider with a lookup
            // value. Both formats receive the provider, dbPath and the password recovered from
            // _securePassword through StaticHolder442.awpe.
            OleDbConnection _dbConn = SelfHolder0762.ayvs();
            bool blIsAccess = Holder581.StringEquals(Holder250.afof(jui.aykw(this)), StringTable.Lookup(118006));

            if (blIsAccess)
            {
                InstanceHolder357.ajgj(_dbConn, StringFormatter.aenb(StringTable.Lookup(117899), jui.aykw(this), dbPath, StaticHolder442.awpe(_securePassword)));
                // The two log calls differ only in their second argument, 30 or 35. The logged
                // text names the provider and path but not the password.
                StaticHolder118.avqg(4, 30, StringTable.Lookup(118316), ErrorFormatter.aent(StringTable.Lookup(118276), jui.aykw(this), dbPath));
            }
            else
            {
                InstanceHolder357.ajgj(_dbConn, StringFormatter.aenb(StringTable.Lookup(118486), jui.aykw(this), dbPath, StaticHolder442.awpe(_securePassword)));
                StaticHolder118.avqg(4, 35, StringTable.Lookup(118316), ErrorFormatter.aent(StringTable.Lookup(118276), jui.aykw(this), dbPath));
            }

            return _dbConn;
        }

        [SupportedOSPlatform("windows")]
        public override bool GetDbData(out string _dbPathInDb, out string _dbDecryptedPathInDb,
            out string _activationKey, out string _computerKey, out string _computerID, out string _errorMessage)
        {
            // Wraps jug.ayks and discards the two version numbers.
            int dbMajVer, dbMinVer;
            return jug.ayks(this, out _dbPathInDb, out _dbDecryptedPathInDb, out _activationKey, out _computerKey, out _computerID, out dbMajVer, out dbMinVer, out _errorMessage);
        }

        [SupportedOSPlatform("windows")]
        public override bool GetDbDataEx1(out string _dbPathInDb, out string _dbDecryptedPathInDb,
            out string _activationKey, out string _computerKey, out string _computerID,
            out int _majorVersion, out int _minorVersion, out string _errorMessage)
        {
            bool blSuccess = false;
            // Every output is preset, strings to empty and versions to -1. A missing row, null
            // version columns or an exception therefore still leaves defined values.
            _dbPathInDb = _dbDecryptedPathInDb = _activationKey = _computerKey = _computerID = string.Empty;
            _errorMessage = string.Empty;
            _majorVersion = _minorVersion = -1;
            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
                SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));
                qlmFloatingDataSet.DbInfoDataTable _dbInfoTable = SelfHolder0442.aytg(_ta);

                // Success needs at least one row; a null first row still returns true, with the
                // default outputs.
                if (SelfHolder0772.ayvu(_dbInfoTable) > 0)
                {
                    qlmFloatingDataSet.DbInfoRow _dbInfoRow = (qlmFloatingDataSet.DbInfoRow)Holder392.afzd(Holder391.afzb(_dbInfoTable), 0);
                    if (_dbInfoRow != null)
                    {
                        _activationKey = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbInfoRow, StringTable.Lookup(115186))));
                        _computerKey = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbInfoRow, StringTable.Lookup(115182))));
                        _computerID = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbInfoRow, StringTable.Lookup(114952))));
                        if (!SelfHolder0782.ayvw(_dbInfoRow))
                        {
                            // Version columns are read only when they are not null. For example, a
                            // null minor-version column leaves _minorVersion at -1.
                            _majorVersion = (int)Holder393.afzf(_dbInfoRow, StringTable.Lookup(114801));
                        }
                        if (!SelfHolder0792.ayvy(_dbInfoRow))
                        {
                            _minorVersion = (int)Holder393.afzf(_dbInfoRow, StringTable.Lookup(114767));
                        }
                        string dbPath = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbInfoRow, StringTable.Lookup(114740))));
                        // Both path outputs receive the same stored value.
                        _dbPathInDb = _dbDecryptedPathInDb = dbPath;
                    }

                    blSuccess = true;
                }
            }
            catch (System.Exception ex)
            {
                _errorMessage = Holder108.afdh(ex);

                // The exception is logged and its text is also returned in _errorMessage.
                StaticHolder118.avqg(1, 10, "QlmFloatingLicenseMgr.GetDbDataEx1()", Holder108.afdh(ex));
            }
            return blSuccess;
        }

        /// <summary>
        /// Selects the db provider for the db file and tests it.
        /// </summary>
        private bool SelectDbProvider(string dbFileNamePath)
        {
            // For paths that SelfHolder0342.aysm accepts, tries up to two providers and returns
            // true for the first one SelfHolder0802.aywa accepts. The second provider is tried
            // when the file value does not match or the first test fails. Other paths only get a
            // third provider set, and the result is false.
            bool blReturn = false;
            string dbFile;

            if (!AdminCheck.anhp())
                return false;

            if (SelfHolder0342.aysm(this, dbFileNamePath))
            {
                dbFile = Holder250.afof(LogFileResolver.alrb(dbFileNamePath));
                if (Holder251.afoh(dbFile, StringTable.Lookup(115499)))
                {
                    SelfHolder0332.aysk(this, StringTable.Lookup(115509));
                    if (SelfHolder0802.aywa(this, jui.aykw(this)))
                        return true;
                }

                SelfHolder0332.aysk(this, StringTable.Lookup(115697));
                if (SelfHolder0802.aywa(this, jui.aykw(this)))
                    blReturn = true;
            }
            else
                SelfHolder0332.aysk(this, StringTable.Lookup(115600));

            return blReturn;
        }

        /// <summary>
        /// Test the db file first.
        /// </summary>
        [SupportedOSPlatform("windows")]
        private bool TestDbConnection(string dbFile)
        {
            // The result starts as true and turns false only when the exception carries one
            // specific HResult; any other exception still reports success. The adapter is released
            // in the finally block whether or not the load succeeds.
            bool blReturn = true;

            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
                try
                {
                    SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));
                    qlmFloatingDataSet.DbInfoDataTable _dbInfoTable = SelfHolder0442.aytg(_ta);
                }
                finally
                {
                    if (_ta != null)
                        ResourceReleaser.aeff(_ta);
                }
            }
            catch (System.Exception ex)
            {
                // The HResult is read through AggregateExceptionCodeReader.anld and compared with
                // a single fixed value.
                int hResult = AggregateExceptionCodeReader.anld(ex);
                if (hResult == -2146233079)
                {
                    blReturn = false;
                }
            }

            return blReturn;
        }

        [SupportedOSPlatform("windows")]
        private bool VerifyDbRegistration(out string errMessage)
        {
            // Reads the first DbInfo row and, as a side effect, copies its keys into the
            // activationKey, computerKey and computerID fields. It then compares the stored
            // database path with dbPath, with the comparison flag set to true.
            qlmFloatingDataSet.DbInfoDataTable _dbInfoTable;
            qlmFloatingDataSet.DbInfoRow _dbRow;

            string dbFile;
            bool blReturn = false;
            errMessage = string.Empty;

            try
            {
                qlmFloatingDataSetTableAdapters.DbInfoTableAdapter _ta = SelfHolder0382.aysu();
                SelfHolder0402.aysy(_ta, SelfHolder0392.aysw(this));

                _dbInfoTable = SelfHolder0442.aytg(_ta);
                if (SelfHolder0772.ayvu(_dbInfoTable) > 0)
                {
                    _dbRow = (qlmFloatingDataSet.DbInfoRow)Holder392.afzd(Holder391.afzb(_dbInfoTable), 0);

                    if (_dbRow != null)
                    {
                        activationKey = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbRow, StringTable.Lookup(115257))));
                        computerKey = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbRow, StringTable.Lookup(115211))));
                        computerID = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbRow, StringTable.Lookup(115252))));
                        dbFile = StringNormalizer.ahpz(ValueConverter3.aeet(Holder393.afzf(_dbRow, StringTable.Lookup(115226))));

                        // There are three outcomes: an empty stored path gives one message, a
                        // matching path returns true, and a different path puts the stored file
                        // into the message. For example, a.mdb stored against a dbPath of b.mdb
                        // fails.
                        if (StringChecks.aelr(dbFile))
                            errMessage = StringTable.Lookup(115427);
                        else if (StringComparer.StringCompare(dbFile, dbPath, true) == 0)
                            blReturn = true;
                        else
                            errMessage = Holder242.afnp(StringTable.Lookup(115363), dbFile);
                    }
                    else
                        errMessage = StringTable.Lookup(116040);
                }
                else
                    errMessage = StringTable.Lookup(116019);
            }
            catch (System.Exception ex)
            {
                errMessage = Holder108.afdh(ex);
            }
            return blReturn;
        }

        private NodeInfo CreateNodeInfo(qlmFloatingDataSet.ActivationLogRow row)
        {
            // Returns null for a null row. Otherwise the first field is always copied, and each
            // optional column only when its null check shows a value. An exception part way
            // through is swallowed, and the partly filled object is still returned.
            NodeInfo nodeInfo = null;

            if (row != null)
            {
                try
                {
                    nodeInfo = SelfHolder0132.ayqw();
                    SelfHolder0142.ayqy(nodeInfo, SelfHolder0812.aywc(row));

                    if (!SelfHolder0822.aywe(row))
                        SelfHolder0842.aywi(nodeInfo, SelfHolder0832.aywg(row));

                    if (!SelfHolder0852.aywk(row))
                        SelfHolder0872.aywo(nodeInfo, SelfHolder0862.aywm(row));

                    if (!SelfHolder0602.ayum(row))
                        SelfHolder0152.ayra(nodeInfo, SelfHolder0882.aywq(row));

                    if (!SelfHolder0612.ayuo(row))
                        SelfHolder0162.ayrc(nodeInfo, SelfHolder0892.ayws(row));

                    if (!SelfHolder0622.ayuq(row))
                        SelfHolder0172.ayre(nodeInfo, SelfHolder0902.aywu(row));
                }
                catch
                {
                }
            }
            return nodeInfo;
        }

        private NodeInfo GetNodeInfo()
        {
            // Looks up the row for _nodeName, not a caller-supplied name, and converts the first
            // match through SelfHolder0502.ayts. A false check, no row or any exception all give
            // null.
            NodeInfo nodeInfo = null;

            if (!AdminCheck.anhp())
                return null;

            try
            {
                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);
                qlmFloatingDataSet.ActivationLogDataTable _table = SelfHolder0482.ayto(_ta, _nodeName);
                if (SelfHolder0492.aytq(_table) > 0)
                {
                    qlmFloatingDataSet.ActivationLogRow _row =
                        (qlmFloatingDataSet.ActivationLogRow)Holder392.afzd(Holder391.afzb(_table), 0);
                    nodeInfo = SelfHolder0502.ayts(this, _row);
                }
            }
            catch (System.Exception)
            { }
            return nodeInfo;
        }

        /// <summary>
        /// Returns true if the owner of the license has provided enough seats for the
        /// number of floating clients connecting.
        /// </summary>
        /// <param name="totalNumLicenses"></param>
        /// <param name="numActiveLicenses"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            // Depends on activationKey, computerKey and computerID already being set, as
            // InitializeDb and VerifyDbRegistration do. An empty activationKey fails with the same
            // ResourceCatalog message as a false AdminCheck.anhp().
            bool blValidate = false;

            errorMsg = string.Empty;
            totalNumLicenses = numActiveLicenses = 0;

            #region Sanity checks.

            if (!AdminCheck.anhp())
            {
                errorMsg = ResourceCatalog.axwa();
                return false;
            }

            if (StringChecks.aelr(activationKey))
            {
                errorMsg = ResourceCatalog.axwa();
                return false;
            }

            bool blValid = false;
            // On success, the seat total comes from lv's settings and the active count from the
            // ActivationLog adapter, for example 5 and 3. When LicenseValidator3.ayow fails, both
            // outputs stay 0 and errorMsg holds whatever ayow set.
            if (LicenseValidator3.ayow(lv, activationKey, computerKey, computerID, out blValid, out errorMsg))
            {
                totalNumLicenses = StaticHolder218.avxy(EncryptionSettingsReader.axvu(lv));

                qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);
                numActiveLicenses = (int)SelfHolder0912.ayww(_ta);

                blValidate = true;
            }
            #endregion

            return blValidate;
        }

        [SupportedOSPlatform("windows")]
        private qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter CreateActivationLogAdapter()
        {
            // Creates an ActivationLog adapter and gives it the connection from
            // SelfHolder0392.aysw(this). The per-node user-data methods perform the same two steps
            // inline.
            qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0712.ayvi();
            SelfHolder0722.ayvk(_ta, SelfHolder0392.aysw(this));
            qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta2 = _ta;
            return _ta2;
        }

        private bool IsAccessDbFile(string dbFileNamePath)
        {
            // Returns true when the provider already matches. Otherwise a non-empty path to an
            // existing file is tested against two lookup values; a missing file with a
            // non-matching provider returns false.
            bool blReturn = Holder581.StringEquals(Holder250.afof(jui.aykw(this)), StringTable.Lookup(116117));

            if (!blReturn && !StringChecks.aelr(dbFileNamePath) && Holder048.aeyr(dbFileNamePath))
            {
                string dbFile = Holder250.afof(LogFileResolver.alrb(dbFileNamePath));

                if (Holder400.afzt(dbFile, StringTable.Lookup(115840)) || Holder400.afzt(dbFile, StringTable.Lookup(113363)))
                    blReturn = true;
            }

            return blReturn;
        }

        private bool IsAccessProvider()
        {
            // Compares the provider with a single lookup value.
            return Holder581.StringEquals(Holder250.afof(jui.aykw(this)), StringTable.Lookup(114011));
        }

        [SupportedOSPlatform("windows")]
        private bool SetupFloatingDatabase()
        {
            // Creates the schema tables that are missing, using one connection derived from the
            // instance's OleDbConnection. That connection is released in the finally block.
            bool blReturn = true;
            #region Tables
            System.Data.Common.DbConnection _dbConn = null;
            try
            {
                OleDbConnection _oleDbConn = SelfHolder0392.aysw(this);
                _dbConn = SelfHolder0932.ayxa(SelfHolder0922.aywy(_oleDbConn));
                if (_dbConn != null)
                    SelfHolder0942.ayxc(_dbConn);

                #region Determine if db is ACCDB or MDB compatible
                // SelfHolder0342.aysm is called with an empty path here, and its answer chooses
                // which of two lookup values goes to SelfHolder0952.ayxe.
                if (SelfHolder0342.aysm(this, string.Empty))
                {
                    SelfHolder0952.ayxe(StringTable.Lookup(111166));
                }
                else
                {
                    SelfHolder0952.ayxe(StringTable.Lookup(111311));
                }
                #endregion

                string exceptionMessage = string.Empty;
                // Results are combined with &=, so all five calls run even after one fails, and
                // the method returns true only if all five succeed. exceptionMessage keeps only
                // the last call's text.
                blReturn &= SelfHolder0962.ayxg(this, StringTable.Lookup(111307), StringTable.Lookup(111284), StringTable.Lookup(111237), StringTable.Lookup(111970), true, _dbConn, out exceptionMessage);
                blReturn &= SelfHolder0962.ayxg(this, StringTable.Lookup(111307), StringTable.Lookup(110078), StringTable.Lookup(109997), "", true, _dbConn, out exceptionMessage);
                blReturn &= SelfHolder0962.ayxg(this, StringTable.Lookup(111307), StringTable.Lookup(111968), StringTable.Lookup(111995), "", true, _dbConn, out exceptionMessage);
                blReturn &= SelfHolder0962.ayxg(this, StringTable.Lookup(111942), StringTable.Lookup(111945), StringTable.Lookup(110066), "", true, _dbConn, out exceptionMessage);
                blReturn &= SelfHolder0962.ayxg(this, StringTable.Lookup(111942), StringTable.Lookup(106618), StringTable.Lookup(110066), "", true, _dbConn, out exceptionMessage);
            }
            catch (System.Exception ex)
            {
                // An exception makes the result false and is logged, not rethrown.
                blReturn = false;

                StaticHolder118.avqg(1, 10, "QlmFloatingLicenseMgr.SetupFloatingDatabase()", Holder108.afdh(ex));
            }
            finally
            {
                if (_dbConn != null)
                    SelfHolder0972.ayxi(_dbConn);
            }


            #endregion

            return blReturn;
        }

        /// <summary>
        /// Creates a table unless it already exists.
        /// </summary>
        /// <param name="exceptionMessage">Describes the outcome or the failure.</param>
        /// <returns>Returns true if the table exists or was created, false otherwise.</returns>
        private bool CreateTableIfMissing(string schemaName, string tableName, string tableSql, string primaryKey, bool blGenGuid, System.Data.Common.DbConnection dbConn, out string exceptionMessage)
        {
            // When SelfHolder0982.ayxk reports that the table exists, returns true with one lookup
            // message. Otherwise SelfHolder0992.ayxm is asked to create it, and on success its
            // message is replaced with another. A failed creation keeps ayxm's message.
            bool blReturn = false;
            exceptionMessage = string.Empty;

            if (!SelfHolder0982.ayxk(dbConn, schemaName, tableName, out exceptionMessage))
            {
                blReturn = SelfHolder0992.ayxm(dbConn, schemaName, tableName, tableSql, primaryKey, string.Empty, blGenGuid, out exceptionMessage);
                if (blReturn)
                    exceptionMessage = ErrorFormatter.aent(StringTable.Lookup(108236), schemaName, tableName);
            }
            else  // Table already exists
            {
                blReturn = true;
                exceptionMessage = ErrorFormatter.aent(StringTable.Lookup(108178), schemaName, tableName);
            }

            return blReturn;
        }

        private int DeleteOldFloatingLicenses()
        {
            // Returns 0 when AdminCheck.anhp() is false and -1 when no seat qualifies. Otherwise
            // it returns the number of node names passed to SelfHolder1002.ayxo. Exceptions are
            // logged and rethrown.
            int oldestActiveLicenseDays = -1;
            if (!AdminCheck.anhp())
            {
                return 0;
            }

            // The state read by jnm.axxe is switched off for the scan and restored in the finally
            // block, even when the inner catch rethrows.
            bool blPreviousState = jnm.axxe(this);
            jnn.axxg(this, false);
            try
            {
                try
                {
                    List<string> seatsToDelete = ListFactory2.ahqn();

                    QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);
                    qlmFloatingDataSet.ActivationLogDataTable _activeLicenses = SelfHolder0562.ayue(_ta);
                    if (SelfHolder0492.aytq(_activeLicenses) > 0)
                    {
                        foreach (qlmFloatingDataSet.ActivationLogRow row in Holder391.afzb(_activeLicenses))
                        {
                            DateTime checkoutDate = SelfHolder0832.aywg(row);
                            TimeSpan sinceCheckout = DateDifferenceCalculator.aedp(ClockReader.aedn(), checkoutDate);
                            bool blAdd = false;

                            // A row qualifies when the limit from SelfHolder0092.ayqo is not -1
                            // and the elapsed time since checkout exceeds it. For example, a limit
                            // of 5 with 7 elapsed queues the row, while a limit of -1 disables
                            // this test.
                            if (SelfHolder0092.ayqo(this) != -1 &&
                                TimeSpanHelper.aedr(ref sinceCheckout) > SelfHolder0092.ayqo(this))
                            {
                                ListAdder.agzf(seatsToDelete, SelfHolder0812.aywc(row));
                                blAdd = true;
                            }

                            // Rows not yet queued qualify when their aywq flag is true and the
                            // time since the ayws date reaches the aywu value. The blAdd flag
                            // keeps any row from being added twice.
                            if (!blAdd && SelfHolder0882.aywq(row))
                            {
                                TimeSpan sinceOffline = DateDifferenceCalculator.aedp(Holder094.afcf(), SelfHolder0892.ayws(row));
                                if (Holder548.agld(ref sinceOffline) >= SelfHolder0902.aywu(row))
                                {
                                    ListAdder.agzf(seatsToDelete, SelfHolder0812.aywc(row));
                                }
                            }
                        }
                    }

                    if (ListCounter2.arqu(seatsToDelete) > 0)
                    {
                        // The returned value is the count of queued names; for example, three
                        // qualifying rows return 3.
                        oldestActiveLicenseDays = ListCounter2.arqu(seatsToDelete);
                        SelfHolder1002.ayxo(this, seatsToDelete);
                    }
                }
                catch (System.Exception ex)
                {
                    StaticHolder118.avqg(1, 20, "QlmFloatingLicenseMgr.DeleteOldFloatingLicenses()", Holder108.afdh(ex));
                    throw;
                }
            }
            finally
            {
                jnn.axxg(this, blPreviousState);
            }
            return oldestActiveLicenseDays;
        }

        /// <summary>
        /// Deletes the given floating seats.
        /// </summary>
        /// <returns></returns>
        private bool DeleteSeats(List<string> seatsToDelete)
        {
            // Calls SelfHolder0542.ayua, the same call ReleaseFloatingLicense uses, once per node
            // name in list order. An exception stops the loop, is logged under
            // DeleteOldFloatingLicenses' label and is rethrown. The returned value is false on
            // every path.
            bool blReturn = false;

            if (!AdminCheck.anhp())
            {
                return false;
            }

            try
            {
                QlmLicenseLib.qlmFloatingDataSetTableAdapters.ActivationLogTableAdapter _ta = SelfHolder0472.aytm(this);

                foreach (string nodeName in seatsToDelete)
                {
                    SelfHolder0542.ayua(_ta, nodeName);
                }
            }
            catch (System.Exception ex)
            {
                StaticHolder118.avqg(1, 25, "QlmFloatingLicenseMgr.DeleteOldFloatingLicenses()", Holder108.afdh(ex));
                throw;
            }
            return blReturn;
        }
    }
}
