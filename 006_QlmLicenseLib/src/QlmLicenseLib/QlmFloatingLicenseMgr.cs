/*
 * Keeps a floating-license database in one XML file. Its root QlmFloatingLicenses element holds
 * the registration attributes: activation key, computer key and ID, versions, stored path and user
 * data. Its Nodes child holds one Node element per activated seat, with name, activation date and
 * offline fields. InitializeDb must run first, from a constructor or directly, because it sets
 * dbPath and the qlm.lck lock path that later calls rely on. Writes take a LockFile, load through
 * LoadDbDocument (retries, then restore from the .bak copy or create a new file), edit and save.
 * Node lookups read dbPath straight into an XPathDocument inside loops that retry on exceptions,
 * sleeping WaitBetweenRetries up to ConcurrentAccessRetries times.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    /// <summary>
    /// Class to activate and deactivate floating licenses. It uses the QlmLicense class to validate the license itself.
    /// The floating license server uses an xml file.
    /// </summary>
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        #region Fields

        #region Private Fields

        /// <summary>
        /// Passed as the source name to every QlmLicense.LogEvent call made with ClassName.
        /// </summary>
        private const String ClassName = "QlmFloatingLicenseMgr";
        private SecureString secureData = new SecureString();
        /// <summary>
        /// Empty until InitializeDb sets it to qlm.lck in the database's directory. Every LockFile
        /// in this class is opened on this path, so all processes sharing the database serialize on
        /// the same file.
        /// </summary>
        private String lockFilePath = String.Empty;

        #endregion Private Fields

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// The node name defaults to the machine name. The validator gets a new QlmLicense, allows
        /// older versions and starts from the base class's major and minor versions.
        /// </summary>
        public QlmFloatingLicenseMgr() : base()
        {
            // _nodeName identifies this process's own seat. IsOffline, SetOfflineModeEx,
            // SetUserData1 and lock ownership all use it.
            _nodeName = Environment.MachineName;
            computerName = Environment.MachineName;
            licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false),
                                                    QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                                                    GetMajorVersion(), GetMinorVersion());
            // No database is attached here, so dbPath stays unset until InitializeDb is called.
            LocalInitialize();
        }

        /// <summary>
        /// Same as the default constructor, except that the caller chooses the node name instead of
        /// using the machine name.
        /// </summary>
        public QlmFloatingLicenseMgr(String nodeName) : base()
        {
            _nodeName = nodeName;
            computerName = Environment.MachineName;
            licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false),
                                                    QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                                                    GetMajorVersion(), GetMinorVersion());
            LocalInitialize();
        }

        /// <summary>
        /// Uses the caller's QlmLicense for validation instead of creating a new one.
        /// </summary>
        public QlmFloatingLicenseMgr(String nodeName, QlmLicense license) : base()
        {
            _nodeName = nodeName;
            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                                                    GetMajorVersion(), GetMinorVersion());
            computerName = Environment.MachineName;
            LocalInitialize();
        }

        /// <summary>
        /// Builds the validating license from a settings file. Environment variables in the path
        /// are expanded first, so a value such as %ProgramData%\app\settings.xml works.
        /// </summary>
        public QlmFloatingLicenseMgr(String nodeName, String settingsFile) : base()
        {
            _nodeName = nodeName;
            var _loc2_ = new QlmLicense(true);
            // Any exception from LoadSettings propagates out of the constructor.
            _loc2_.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            licenseValidator = new QlmFloatingLicenseValidator(_loc2_, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                                                    GetMajorVersion(), GetMinorVersion());
            // computerName is not set directly here, but LocalInitialize sets it, so every
            // constructor ends with it equal to the machine name.
            LocalInitialize();
        }

        /// <summary>
        /// Loads settings as in the constructor above, then attaches the database. The boolean
        /// result, registration flag and error message from InitializeDb are all discarded, so a
        /// failed attach only shows up later as a DbNotFound or similar status.
        /// </summary>
        public QlmFloatingLicenseMgr(String nodeName, String dbPath, String dbPassword, String settingsFile) : base()
        {
            _nodeName = nodeName;
            var _loc5_ = new QlmLicense(true);
            _loc5_.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            licenseValidator = new QlmFloatingLicenseValidator(_loc5_, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                                                    GetMajorVersion(), GetMinorVersion());
            String _loc3_;
            bool _loc4_;
            // registerDb is false, so the database's stored path attributes are left unchanged.
            InitializeDb(dbPath, dbPassword, false, out _loc4_, out _loc3_);
            LocalInitialize();
        }

        /// <summary>
        /// Attaches the database using a caller-supplied license object. As above, the outcome of
        /// InitializeDb is not checked.
        /// </summary>
        public QlmFloatingLicenseMgr(String nodeName, String dbPath, String dbPassword, QlmLicense license) : base()
        {
            _nodeName = nodeName;
            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion,
                                                    GetMajorVersion(), GetMinorVersion());
            String _loc3_;
            bool _loc4_;
            InitializeDb(dbPath, dbPassword, false, out _loc4_, out _loc3_);
            // Runs after InitializeDb, so LocalInitialize sees the validator that InitializeDb may
            // have updated with stored versions.
            LocalInitialize();
        }

        #endregion Constructors and Destructors

        #region Public Properties

        /// <summary>
        /// License object that validates QLM licenses.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            // The cast throws InvalidCastException if the value implements IQlmLicense but is not
            // a QlmLicense. The validator object itself is kept, so versions assigned to it
            // earlier are preserved.
            set { licenseValidator.QlmLicense = (QlmLicense) value; }
        }

        /// <summary>
        /// Path and filename of a settings file used to initialize the license object that validates QLM licenses.
        /// </summary>
        public override String SettingsFile
        {
            // Replaces the whole validator with one built by the single-argument constructor.
            // Nothing from the previous validator is copied across here.
            set
            {
                var _loc1_ = new QlmLicense(true);
                _loc1_.LoadSettings(Environment.ExpandEnvironmentVariables(value));
                licenseValidator = new QlmFloatingLicenseValidator(_loc1_);
            }
        }

        /// <summary>
        /// Reads and writes the same _nodeName field as GetFloatingNodeName and
        /// SetFloatingNodeName.
        /// </summary>
        public override String NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Returns this manager's own node name, not any name passed to the activation methods.
        /// </summary>
        public override String GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Changing the name only affects later calls. A seat already stored under the old name
        /// stays in the file.
        /// </summary>
        public override void SetFloatingNodeName(String nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        /// DbXml is the only floating db backend supported in this objec
        /// </summary>
        public override FloatingDbType DbType
        {
            // Fixed value: this manager only ever works with the XML file format.
            get { return FloatingDbType.DbXml; }
        }

        /// <summary>
        /// Returns the activation key stored in the database.
        /// </summary>
        public override string GetActivationKey()
        {
            // GetDbData returns six values; only the third one, the activation key read from the
            // root element, is returned here.
            String _loc3_;
            String _loc2_;
            String _loc1_;
            String _loc4_;
            String _loc5_;
            String _loc7_;
            Boolean _loc6_ = GetDbData(out _loc3_, out _loc2_, out _loc1_, out _loc4_, out _loc5_, out _loc7_);
            // Returns empty when the database cannot be read, and also when it reads correctly but
            // holds no activation key.
            return _loc6_ ? _loc1_ : String.Empty;
        }

        /// <summary>
        /// This function intializes the database licensing data. It should be call once when the program initializes.
        /// </summary>
        /// <param name="dbPath">A valid path to the license database</param>
        /// <param name="dbPassword">A valid password to the license database if there is one</param>
        /// <param name="registerDb">Set this to true to register the dbPath into the database</param>
        /// <param name="licenseRegistered">Indicates weather the license has been registered</param>
        /// <param name="errrorMessage">If an error occurred during this function, this string variable will contain the error.</param>
        public override Boolean InitializeDb(String dbPath, String dbPassword, Boolean registerDb,
                                             out Boolean licenseRegistered, out String errrorMessage)
        {
            // Stays false unless every step succeeds, so any exception below makes the method
            // return false with errrorMessage filled in.
            var _loc8_ = false;
            errrorMessage = String.Empty;
            licenseRegistered = false;
            try
            {
                // Expands environment variables before anything else. The expanded path becomes
                // dbPath, which every later read and write in the class uses.
                var _loc5_ = Environment.ExpandEnvironmentVariables(dbPath);
                this.dbPath = _loc5_;
                // The lock file sits in the same folder as the database. For example,
                // C:\data\float.xml gives C:\data\qlm.lck.
                lockFilePath = Path.Combine(Path.GetDirectoryName(_loc5_), "qlm.lck");
                if (!File.Exists(_loc5_))
                {
                    throw new Exception(string.Format(Resources.aj, _loc5_));
                }

                // A read-only file would make every later Save fail, so it is rejected before any
                // registration data is read.
                if ((File.GetAttributes(_loc5_) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw new Exception(String.Format(Resources.ax, _loc5_));
                }

                // Only the file extension is checked here. Contents are not inspected until
                // GetDbDataEx1 loads the document.
                if (!IsDbFileValid(dbPath))
                {
                    throw new Exception(string.Format(Resources.aw, _loc5_));
                }

                String _loc4_;
                String _loc3_;
                String _loc2_;
                String _loc1_;
                String _loc7_;
                int _loc6_;
                int _loc9_;
                string _loc12_;
                // Reads the stored path, full path, activation key, computer key, computer ID and
                // versions from the root element in one pass.
                if (!GetDbDataEx1(out _loc4_, out _loc3_, out _loc2_, out _loc1_, out _loc7_, out _loc6_, out _loc9_,
                                  out _loc12_))
                {
                    throw new Exception(string.Format(Resources.at, dbPath, DbProvider));
                }

                // A database counts as registered when its ActivationKey attribute is non-empty.
                // The computer key and ID are copied along with it but are not checked here.
                licenseRegistered = !String.IsNullOrEmpty(_loc2_);
                if (licenseRegistered)
                {
                    activationKey = _loc2_;
                    computerKey = _loc1_;
                    computerID = _loc7_;
                    majorVersion = _loc6_;
                    minorVersion = _loc9_;
                    // The validator's versions are set from the database, so later validation uses
                    // the versions stored at registration. A missing version attribute arrives
                    // here as -1.
                    licenseValidator.MajorVersion = majorVersion;
                    licenseValidator.MinorVersion = minorVersion;
                }

                // With registerDb set, the root gets a DbPath attribute passed through EncryptPath
                // and a plain DbFullPath attribute. CheckDbStatus later compares the decoded
                // DbPath against dbPath.
                if (registerDb)
                {
                    var _loc13_ = new List<KeyValueRecord>(2)
                    {
                        new KeyValueRecord("QlmFloatingLicenses", "DbPath", EncryptPath(dbPath)),
                        new KeyValueRecord("QlmFloatingLicenses", "DbFullPath", dbPath)
                    };
                    // SetAttributes returns true or throws, so a failed write goes to the catch
                    // block below.
                    _loc8_ = SetAttributes(_nodeName, _loc13_);
                }
                else
                {
                    _loc8_ = true;
                }

                if (_loc8_)
                {
                    // Runs only after the path attributes were written, or when no write was
                    // requested.
                    StoreFloatingLicenseLocation();
                }
            }
            catch (Exception _loc11_)
            {
                // The exception text becomes the error message. The return value stays false,
                // whichever step threw.
                errrorMessage = _loc11_.Message;
                QlmLicense.LogEvent(1, 10, ClassName, _loc11_.Message);
            }

            return _loc8_;
        }

        /// <summary>
        /// Writes the keys and the current license object's versions onto the root element,
        /// overwriting existing values. Existing Node entries are left untouched.
        /// </summary>
        public override bool RegisterLicense(String activationKey, String computerKey, String computerID)
        {
            var _loc2_ = true;
            var _loc1_ = new List<NameValuePair>(3)
            {
                new NameValuePair("ActivationKey", activationKey),
                new NameValuePair("ComputerKey", computerKey),
                new NameValuePair("ComputerID", computerID),
                new NameValuePair("MajorVersion", QlmLicenseObject.MajorVersion.ToString()),
                new NameValuePair("MinorVersion", QlmLicenseObject.MinorVersion.ToString())
            };
            // SetNodeAttributes returns true or throws. An exception propagates to the caller
            // before the backup is refreshed.
            _loc2_ &= SetNodeAttributes(_nodeName, "QlmFloatingLicenses", _loc1_);
            // Refreshes the .bak copy so that a later restore brings back the new registration.
            CreateBackupFile();
            return _loc2_;
        }

        /// <summary>
        /// Clears registration by writing empty strings to eight root attributes rather than
        /// removing them. GetDbDataEx1 then reads empty keys, and -1 for the versions, because
        /// empty text fails to convert.
        /// </summary>
        public override Boolean UnregisterLicense()
        {
            var _loc2_ = true;
            var _loc1_ = new List<NameValuePair>(3)
            {
                new NameValuePair("ActivationKey", string.Empty),
                new NameValuePair("ComputerKey", string.Empty),
                new NameValuePair("ComputerID", string.Empty),
                new NameValuePair("DbPath", string.Empty),
                new NameValuePair("DbFullPath", string.Empty),
                new NameValuePair("UserData1", string.Empty),
                new NameValuePair("MajorVersion", string.Empty),
                new NameValuePair("MinorVersion", string.Empty)
            };
            _loc2_ &= SetNodeAttributes(_nodeName, "QlmFloatingLicenses", _loc1_);
            // The backup is refreshed, so a later restore also comes back unregistered.
            CreateBackupFile();
            return _loc2_;
        }

        /// <summary>
        /// Rebuilds dbPath + ".bak" as a copy of the database with every child and attribute of the
        /// Nodes element removed. A restore therefore keeps the registration but starts with no
        /// activated seats.
        /// </summary>
        private void CreateBackupFile()
        {
            String _loc3_ = dbPath + ".bak";
            // File.Copy below does not overwrite, so any old backup is deleted first. A failed
            // delete is logged, and the copy after it then fails and is logged too.
            if (File.Exists(_loc3_))
            {
                try
                {
                    File.Delete(_loc3_);
                }
                catch (Exception _loc4_)
                {
                    QlmLicense.LogEvent(1, 15, "QlmFloatingLicenseMgr",
                                        _loc4_.Message);
                }
            }

            try
            {
                File.Copy(dbPath, _loc3_);
                var _loc2_ = LoadXmlDocument(_loc3_);
                // If the copy has no QlmFloatingLicenses/Nodes element, the copied file is left as
                // an exact duplicate.
                var _loc1_ = _loc2_.SelectSingleNode("QlmFloatingLicenses/Nodes");
                if (_loc1_ == null)
                {
                    return;
                }

                // XmlNode.RemoveAll drops both the child Node elements and any attributes on
                // Nodes.
                _loc1_.RemoveAll();
                _loc2_.Save(_loc3_);
            }
            catch (Exception _loc5_)
            {
                // All backup errors are logged and swallowed. The operation that triggered the
                // backup still reports its own result.
                QlmLicense.LogEvent(1, 20, "QlmFloatingLicenseMgr", _loc5_.Message);
            }
        }

        /// <summary>
        /// Validates string 'nodeName' against the the xml database to verify if it is activated.
        /// If it is not activated it tries to activate the floating license 'nodeName' if the activation key contains
        /// enough licenses for this node. This function does not increase the number of license in the database. If the
        /// activation key does not contain enough floating licenses, the call will fail depending on the number of
        /// licenses in the activation key.
        /// </summary>
        /// <param name="nodeName">
        /// A string of max 255 character that defines a unique floating node that is being
        /// activated.
        /// </param>
        /// <param name="message">If the function fails to activate the floating license, this string will contain the reason</param>
        public override QlmActivationStatus ActivateFloatingLicense(String nodeName, out String message)
        {
            // This timestamp is not used by the logic below.
            var _loc11_ = DateTime.UtcNow;
            message = String.Empty;
            var _loc6_ = QlmActivationStatus.NoMoreLicenses;

            // CheckDbStatus also reloads activationKey, computerKey and computerID from the file
            // into fields, and ValidateLicense depends on that. Anything other than DbValid is
            // returned unchanged.
            _loc6_ = CheckDbStatus(out message);
            if (_loc6_ != QlmActivationStatus.DbValid)
            {
                return _loc6_;
            }


            int _loc4_;
            int _loc5_;
            // The active count set here is overwritten by the node lookup below, which counts
            // nodes again.
            if (!ValidateLicense(out _loc4_, out _loc5_, out message))
            {
                return QlmActivationStatus.InvalidLicense;
            }

            NodeInfo _loc7_;
            // addNodeToList is true, so FindNode keeps counting after a match and _loc5_ ends up
            // as the total number of Node elements, found or not.
            if (FindNodeWithRetries(nodeName, true, out _loc7_, out _loc5_))
            {
                _loc6_ = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Resources.az, nodeName);

                var _loc10_ = 0;
                String _loc8_;
                // Reactivating a seat whose offline period has run out switches it back online.
                // SetOfflineModeEx acts on _nodeName, not on the nodeName argument.
                if (_loc7_.Offline && HasOfflineExpired(_loc7_.OfflineStartDate, _loc7_.OfflineDuration, out _loc10_, out _loc8_))
                {
                    String _loc21_;
                    SetOfflineModeEx(false, -1, out _loc21_);
                }
            }
            else
            {
                int numRemovedNodes = 0;
                // Expired seats are pruned only when the file is already at or over the licensed
                // count.
                if (_loc5_ >= _loc4_)
                {
                    numRemovedNodes = RemoveExpiredNodes();
                }

                // Example: 5 licenses and 5 nodes. If RemoveExpiredNodes removes 2, then 5 - 2 = 3
                // < 5 and the node is added. If it finds none it returns -1, so 5 - (-1) = 6, and
                // the call reports NoMoreLicenses.
                if (_loc5_ - numRemovedNodes < _loc4_)
                {
                    // AddNode returns true, also when another process registered the same name in
                    // the meantime, or throws. An exception propagates out of this method.
                    if (AddNode(nodeName))
                    {
                        message = string.Format(Resources.ay, nodeName);
                        _loc6_ = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        _loc6_ = QlmActivationStatus.FailedToActivate;
                    }
                }
                else
                {
                    // The message reports the node count read before any pruning.
                    message = string.Format(Resources.be, _loc5_);
                    _loc6_ = QlmActivationStatus.NoMoreLicenses;
                }
            }

            return _loc6_;
        }

        /// <summary>
        /// Removes the named seat from the Nodes list. Unlike activation, it does not check
        /// database status or license validity first.
        /// </summary>
        public override Boolean ReleaseFloatingLicense(String nodeName, out String message)
        {
            var _loc2_ = false;
            message = String.Empty;
            try
            {
                // The offline check is made for this manager's own _nodeName, not for the nodeName
                // argument. While this node is offline, no node can be released through this
                // instance.
                if (IsOffline(out _, out _))
                {
                    message = Resources.ap;
                    return false;
                }

                // The match is case-insensitive, and RemoveNode deletes only the first matching
                // Node.
                if (RemoveNode(nodeName))
                {
                    message = string.Format(Resources.bc, nodeName);
                    _loc2_ = true;
                }
                else
                {
                    message = string.Format(Resources.au, nodeName);
                }
            }
            catch (Exception _loc1_)
            {
                // An exception from the lock or the file is turned into a failure message and does
                // not propagate.
                message = string.Format(Resources.au, nodeName) + _loc1_.Message;
            }

            return _loc2_;
        }

        /// <summary>
        /// Reports only whether a Node with that name exists in a valid database. The activation
        /// key is not validated here.
        /// </summary>
        public override QlmActivationStatus IsFloatingLicenseActivated(String nodeName, out String message)
        {
            var _loc3_ = QlmActivationStatus.NotActivated;
            message = String.Empty;
            _loc3_ = CheckDbStatus(out message);
            if (_loc3_ != QlmActivationStatus.DbValid)
            {
                return _loc3_;
            }


            int _loc1_;
            // IsNodeRegistered retries on read exceptions. If every retry fails, it returns false,
            // and the node is reported NotActivated.
            if (IsNodeRegistered(nodeName, false, out _loc1_))
            {
                _loc3_ = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Resources.az, nodeName);
            }
            else
            {
                _loc3_ = QlmActivationStatus.NotActivated;
                message = string.Format(Resources.bb, nodeName);
            }

            return _loc3_;
        }

        /// <summary>
        /// Example: the string "A:x;B:y;" splits into two entries, giving 2. An empty string,
        /// including the result after all read retries fail, gives 0.
        /// </summary>
        public override Int32 GetNumberOfRegisteredNodes()
        {
            var nodeNamesAndActivationDates = GetNodeNamesAndActivationDatesWithRetry();
            var _loc2_ = new[] {';'};
            var _loc1_ = nodeNamesAndActivationDates.Split(_loc2_, StringSplitOptions.RemoveEmptyEntries);
            if (_loc1_ != null)
            {
                return _loc1_.Length;
            }

            return -1;
        }

        /// <summary>
        /// Returns the raw XML of the Nodes element, Node children included, so callers see names,
        /// dates and offline fields as stored.
        /// </summary>
        public override String GetActivatedLicenses(out String message)
        {
            message = String.Empty;
            try
            {
                var _loc1_ = LoadDbDocument();
                if (_loc1_ == null)
                {
                    // Resources.ao is formatted with dbPath here and in CheckDbStatus's
                    // file-not-found branch.
                    message = string.Format(Resources.ao, dbPath);
                    return string.Empty;
                }

                // A document without a Nodes element yields an empty string and no message.
                var _loc2_ = _loc1_.SelectSingleNode("QlmFloatingLicenses/Nodes");
                if (_loc2_ == null)
                {
                    return string.Empty;
                }

                return _loc2_.OuterXml;
            }
            catch (Exception _loc3_)
            {
                message = _loc3_.Message;
                QlmLicense.LogEvent(1, 210, ClassName,
                                    string.Format("GetActivatedLicenses failed: {0}", _loc3_.Message));
            }

            return String.Empty;
        }

        /// <summary>
        /// Returns true if the database file extension is .xml.
        /// </summary>
        /// <param name="dbFile">A valid path to the database to check.</param>
        /// <returns>Please see function description.</returns>
        public override Boolean IsDbFileValid(string dbFile)
        {
            // Compares the extension case-insensitively. For example, "lic.XML" passes, while
            // "lic.xml.bak" has extension ".bak" and fails.
            return String.Compare(Path.GetExtension(dbFile), ".xml", true) == 0 ? true : false;
        }

        /// <summary>
        /// Checks whether this manager's own seat is offline. A registered node is offline only
        /// until its OfflineStartDate plus OfflineDuration hours has passed. An expired offline
        /// period is cleared as a side effect.
        /// </summary>
        public override Boolean IsOffline(out Boolean wasOffline, out String errorMessage)
        {
            var _loc3_ = false;
            wasOffline = false;
            errorMessage = String.Empty;
            try
            {
                String _loc5_;
                QlmLicense.LogEvent(4, 100, ClassName,
                                    string.Format("Checking if the license for node {0} is offline...", _nodeName));
                NodeInfo _loc1_;
                Int32 _loc7_;
                // addNodeToList is false, so _loc7_ is the 1-based position of the matching Node,
                // which is what the next log line reports as the count.
                if (FindNodeWithRetries(_nodeName, false, out _loc1_, out _loc7_))
                {
                    QlmLicense.LogEvent(4, 120, ClassName,
                                        string.Format("Node {0} is registered. Number of registered nodes: {1}", _nodeName,
                                                      _loc7_));
                    if (_loc1_.Offline)
                    {
                        // The result is the negation of HasOfflineExpired. The remaining-hours
                        // value from it is only logged.
                        _loc3_ = !HasOfflineExpired(_loc1_.OfflineStartDate, _loc1_.OfflineDuration,
                                                    out var _loc4_, out errorMessage);
                        QlmLicense.LogEvent(4, 125, ClassName,
                                            string.Format("Node {0} is offline. Remaining hours: {1}", _nodeName,
                                                          _loc4_));
                        if (!_loc3_)
                        {
                            // Writes Offline=False and the duration -1 back to the node, so later
                            // checks see it online without recomputing expiry.
                            SetOfflineModeEx(false, -1, out _loc5_);
                        }
                    }
                    else
                    {
                        QlmLicense.LogEvent(4, 130, ClassName,
                                            string.Format("Node {0} is not offline.", _nodeName));
                    }
                }
                else
                {
                    QlmLicense.LogEvent(4, 135, ClassName,
                                        string.Format("Node {0} is not registered.", _nodeName));
                    // A node missing from the file falls back to the base class's own offline
                    // record. wasOffline is only filled on this path.
                    if (base.IsOffline(out wasOffline, out errorMessage))
                    {
                        QlmLicense.LogEvent(4, 140, ClassName, string.Format("Node {0} is offline.", _nodeName));
                        _loc3_ = true;
                    }
                    else
                    {
                        QlmLicense.LogEvent(1, 145, ClassName,
                                            string.Format("Node {0} is not offline.", _nodeName));
                    }
                }
            }
            catch (Exception _loc2_)
            {
                // Any exception gives false, meaning not offline. errorMessage keeps whatever was
                // set before the throw.
                QlmLicense.LogEvent(1, 150, ClassName,
                                    string.Format("Exception checking if node {0} is offline. Error: {1}",
                                                  _nodeName, _loc2_.Message));
            }

            return _loc3_;
        }

        /// <summary>
        /// Requests the longest allowed offline period, FloatingLicenseMaxOfflineDuration, in
        /// hours.
        /// </summary>
        public override Boolean SetOfflineMode(Boolean offline, out String errorMessage)
        {
            var _loc1_ = SetOfflineModeEx(offline,
                                          licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration,
                                          out errorMessage);
            return _loc1_;
        }

        public override Boolean SetOfflineModeEx(Boolean offline, Int32 offlineDuration, out String errorMessage)
        {
            var _loc3_ = false;
            errorMessage = String.Empty;
            try
            {
                // Clamps the duration to the license maximum. For example, with a maximum of 72, a
                // request of 100 becomes 72, while -1 stays -1.
                if (offlineDuration > licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration)
                {
                    offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
                }

                // The base class is updated first. The node's attributes in the file are written
                // only if that succeeds, so a base failure leaves the file unchanged.
                if (base.SetOfflineModeEx(offline, offlineDuration, out errorMessage))
                {
                    // All three values go through EncryptValue. The start date is the current UTC
                    // time in DATE_FORMAT with invariant culture, so ReadDateAttribute can parse
                    // it back.
                    var _loc1_ = new List<NameValuePair>(3)
                    {
                        new NameValuePair("Offline", EncryptValue(offline.ToString())),
                        new NameValuePair("OfflineStartDate", EncryptValue(DateTime.UtcNow.ToString(DATE_FORMAT, CultureInfo.InvariantCulture))),
                        new NameValuePair("OfflineDuration", EncryptValue(offlineDuration.ToString()))
                    };
                    // SetFloatingNodeAttributes returns true even when no Node named _nodeName
                    // exists, so true does not prove a node was changed.
                    _loc3_ = SetFloatingNodeAttributes(_nodeName, _loc1_);
                }
            }
            catch (Exception _loc2_)
            {
                // Exceptions are appended to any message the base class already produced, and
                // false is returned.
                errorMessage = errorMessage + _loc2_.Message;
            }

            return _loc3_;
        }

        /// <summary>
        /// Reads the shared UserData1 attribute from the root element and returns it through
        /// EncryptForCommunication. SetUserData1 applies DecryptForCommunication before storing.
        /// </summary>
        public override Boolean GetUserData1(out String userData1, out String errorMessage)
        {
            var _loc3_ = false;
            userData1 = String.Empty;
            errorMessage = String.Empty;
            try
            {
                var _loc2_ = LoadDbDocument();
                if (_loc2_ == null)
                {
                    errorMessage = string.Format(Resources.ax, dbPath);
                    return false;
                }

                var _loc4_ = _loc2_.SelectSingleNode("QlmFloatingLicenses");
                // A document without the root element returns false with an empty message.
                if (_loc4_ != null)
                {
                    try
                    {
                        var _loc1_ = GetAttributeValue(_loc4_, "UserData1");
                        userData1 = EncryptForCommunication(_loc1_);
                        _loc3_ = true;
                    }
                    catch (Exception _loc5_)
                    {
                        errorMessage = string.Format(Resources.ar, dbPath, _loc5_.Message);
                        QlmLicense.LogEvent(1, 60, ClassName, errorMessage);
                    }
                }
            }
            catch (Exception _loc6_)
            {
                errorMessage = string.Format(Resources.aq, dbPath, _loc6_.Message);
                QlmLicense.LogEvent(1, 5, ClassName, errorMessage);
                // Errors while loading the document are logged and rethrown, unlike the
                // attribute-level errors above, which only produce false.
                throw;
            }

            return _loc3_;
        }

        /// <summary>
        /// The incoming value passes through DecryptForCommunication before it is stored on the
        /// root element, mirroring GetUserData1.
        /// </summary>
        public override Boolean SetUserData1(String userData1, out String errorMsg)
        {
            var _loc2_ = false;
            errorMsg = String.Empty;
            try
            {
                userData1 = DecryptForCommunication(userData1);
                var _loc1_ = new List<NameValuePair>(1) {new NameValuePair("UserData1", userData1)};
                // Opens the lock under this manager's _nodeName.
                _loc2_ = SetNodeAttributes(_nodeName, "QlmFloatingLicenses", _loc1_);
            }
            catch (Exception _exc)
            {
                errorMsg = _exc.Message;
                _loc2_ = false;
            }

            return _loc2_;
        }

        /// <summary>
        /// Uses a single FindNode call with no retry, so a read exception propagates. FindNode has
        /// already passed UserData1 through EncryptForCommunication.
        /// </summary>
        public override Boolean GetUserData1PerNode(String nodeName, out String userData1, out String errorMessage)
        {
            errorMessage = String.Empty;
            userData1 = String.Empty;
            NodeInfo _loc4_ = null;
            int _loc5_;
            if (FindNode(nodeName, false, out _loc4_, out _loc5_))
            {
                userData1 = _loc4_.UserData1;
                return true;
            }

            return false;
        }

        public override Boolean SetUserData1PerNode(String nodeName, String userData1, out String errorMessage)
        {
            var _loc1_ = false;
            errorMessage = String.Empty;
            try
            {
                // Per-node data is stored after DecryptForCommunication, just like the shared
                // value. GetUserData1PerNode applies the reverse step when reading.
                userData1 = DecryptForCommunication(userData1);
                var _loc3_ = new List<NameValuePair>(3) { new NameValuePair("UserData1", userData1) };
                // Writes only to the first Node whose Name matches nodeName case-insensitively. If
                // none matches, nothing is saved and the result is still true.
                _loc1_ = SetFloatingNodeAttributes(nodeName, _loc3_);
            }
            catch (Exception _loc2_)
            {
                errorMessage = errorMessage + _loc2_.Message;
            }

            return _loc1_;
        }

        #endregion Public Methods

        #region Methods

        /// <summary>
        /// Called at the end of every constructor, after the validator exists, so the calls below
        /// always see the final license object.
        /// </summary>
        private void LocalInitialize()
        {
            computerName = Environment.MachineName;
            if (licenseValidator.QlmLicense != null)
            {
                licenseValidator.QlmLicense.bf(String.Empty);
            }
        }

        /// <summary>
        /// Classifies the attached database before activation or status checks. It has a side
        /// effect: activationKey, computerKey and computerID are overwritten with the values read
        /// from the file.
        /// </summary>
        private QlmActivationStatus CheckDbStatus(out String message)
        {
            message = String.Empty;
            var _loc2_ = QlmActivationStatus.Undefined;
            message = String.Empty;
            String _loc1_;
            // _loc3_ receives the stored DbPath after DecryptPath, and _loc1_ the plain
            // DbFullPath, which is only used in the mismatch message.
            if (GetDbData(out var _loc3_, out _loc1_, out activationKey, out computerKey, out computerID, out message))
            {
                // Case-insensitive comparison, since EncryptPath lowercases the path before
                // storing it.
                if (String.Compare(_loc3_, dbPath, true) == 0)
                {
                    if (File.Exists(dbPath))
                    {
                        _loc2_ = QlmActivationStatus.DbValid;
                    }
                    else
                    {
                        message = string.Format(Resources.ao, dbPath);
                        _loc2_ = QlmActivationStatus.DbNotFound;
                    }
                }
                else
                {
                    // A stored path that differs from dbPath counts as DbNoLicense when no key is
                    // present. With a key present, it counts as DbPathMismatch, for example when
                    // the file was copied to another folder.
                    if (String.IsNullOrEmpty(activationKey))
                    {
                        _loc2_ = QlmActivationStatus.DbNoLicense;
                        message = string.Format(Resources.bd);
                    }
                    else
                    {
                        _loc2_ = QlmActivationStatus.DbPathMismatch;
                        message = string.Format(Resources.am, _loc1_, dbPath);
                    }
                }
            }
            else
            {
                message = message + string.Format(Resources.ak, dbPath);
                // On a read failure, the outputs GetDbDataEx1 reset to empty at its start decide
                // the status. An empty stored path is reported as DbNotFound.
                if (String.IsNullOrEmpty(_loc3_))
                {
                    _loc2_ = QlmActivationStatus.DbNotFound;
                }
                else
                {
                    if ((String.IsNullOrEmpty(activationKey)) || (String.IsNullOrEmpty(computerID)) ||
                        (String.IsNullOrEmpty(computerKey)))
                    {
                        _loc2_ = QlmActivationStatus.DbNoLicense;
                    }
                    else
                    {
                        // Undefined is returned when all three keys were read but the read still
                        // failed afterwards.
                        _loc2_ = QlmActivationStatus.Undefined;
                    }
                }
            }

            return _loc2_;
        }

        /// <summary>
        /// Validates the key fields loaded by InitializeDb or CheckDbStatus. On success it also
        /// returns the licensed seat count and the current number of Node elements.
        /// </summary>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out String errorMsg)
        {
            var _loc3_ = false;
            errorMsg = String.Empty;

            totalNumLicenses = -1;
            numActiveLicenses = -1;

            // Rejected only when both keys are empty. A single non-empty key is still passed to
            // the validator.
            if ((String.IsNullOrEmpty(activationKey)) && (String.IsNullOrEmpty(computerKey)))
            {
                errorMsg = string.Format(Resources.bd);
                return false;
            }
            else
            {
                var _loc1_ = false;
                // _loc1_ is a ref flag required by the validator call. Its value is not used
                // afterwards.
                if (licenseValidator.ValidateLicense(activationKey, computerKey, computerID, ref _loc1_, ref errorMsg))
                {
                    totalNumLicenses = licenseValidator.QlmLicense.NumberOfLicenses;
                    // GetNumberOfNodes returns 0 on a read error, so an unreadable file reports no
                    // active seats rather than failing.
                    numActiveLicenses = GetNumberOfNodes();
                    _loc3_ = true;
                }

                return _loc3_;
            }
        }

        /// <summary>
        /// Loads the database for editing. A missing file is rebuilt first. Then up to
        /// ConcurrentAccessRetries load attempts are made, each failure followed by a
        /// WaitBetweenRetries sleep. As a last try, the file is loaded under the lock and restored
        /// if it still cannot be read.
        /// </summary>
        private XmlDocument LoadDbDocument()
        {
            XmlDocument _loc3_ = null;
            if (!File.Exists(dbPath))
            {
                // RestoreDbDocument copies the .bak file over dbPath or creates a new empty
                // database, so the loop below has a file to read.
                _loc3_ = RestoreDbDocument();
            }

            var _loc1_ = 0;
            while (_loc1_ < ConcurrentAccessRetries)
            {
                try
                {
                    // LoadXmlDocument returns null instead of throwing, so both branches end up
                    // sleeping before the next attempt.
                    _loc3_ = LoadXmlDocument(dbPath);
                    if (_loc3_ != null)
                    {
                        break;
                    }

                    Thread.Sleep(WaitBetweenRetries);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }

                _loc1_++;
            }

            if (_loc3_ == null)
            {
                // The final attempt runs while holding the lock, so no other writer using the same
                // lock file can change the file during it.
                using (new LockFile(lockFilePath, _nodeName))
                {
                    _loc3_ = LoadXmlDocument(dbPath);
                    if (_loc3_ == null)
                    {
                        // A file that still cannot be parsed is replaced from the backup or
                        // recreated, discarding its current contents.
                        _loc3_ = RestoreDbDocument();
                    }
                }
            }

            return _loc3_;
        }

        /// <summary>
        /// Reads the whole file into memory and parses it from there. FileShare.ReadWrite lets the
        /// open succeed while other processes have the file open for writing. Any failure is logged
        /// and yields null.
        /// </summary>
        private XmlDocument LoadXmlDocument(String file)
        {
            XmlDocument _loc2_ = null;
            try
            {
                using (var _loc1 = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var _loc5_ = new byte[_loc1.Length];
                    var _loc7_ = (int) _loc1.Length;
                    var _loc6_ = 0;
                    // Read can return fewer bytes than asked for, so the loop advances the offset
                    // until the full length is read or Read returns 0.
                    while (_loc7_ > 0)
                    {
                        var _loc4_ = _loc1.Read(_loc5_, _loc6_, _loc7_);
                        if (_loc4_ == 0)
                        {
                            break;
                        }

                        _loc6_ += _loc4_;
                        _loc7_ -= _loc4_;
                    }

                    using (var _loc3 = new MemoryStream(_loc5_))
                    {
                        _loc2_ = new XmlDocument();
                        _loc2_.Load(_loc3);
                    }
                }
            }
            catch (Exception _loc8_)
            {
                QlmLicense.LogEvent(1, 25, ClassName, _loc8_.Message);
                _loc2_ = null;
            }

            return _loc2_;
        }

        /// <summary>
        /// Adds a new attribute to the node. Errors are logged and swallowed, so a failed append
        /// leaves the attribute missing.
        /// </summary>
        private void AppendAttribute(XmlDocument document, XmlNode node, String name, String value)
        {
            try
            {
                var _loc1_ = document.CreateAttribute(name);
                _loc1_.Value = value;
                node.Attributes.Append(_loc1_);
            }
            catch (Exception _exc)
            {
                QlmLicense.LogEvent(1, 30, ClassName, _exc.Message);
            }
        }

        /// <summary>
        /// Lowercases the path first, so paths differing only in case store the same value. With
        /// the Aes setting, the result is IsLangResource.GetResource of the path, with a second
        /// argument made of the path plus LocaleEncodingProvider's string. Otherwise the lowercased
        /// path is stored as is.
        /// </summary>
        private String EncryptPath(String path)
        {
            var _loc2_ = string.Empty;
            try
            {
                path = path.ToLower();
                if (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    _loc2_ = IsLangResource.GetResource(path, path + LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()),
                                                        Encoding.Unicode);
                }
                else
                {
                    _loc2_ = path;
                }
            }
            catch (Exception _loc1_)
            {
                // On an exception, the empty string initialised above is returned, so the DbPath
                // attribute is written empty.
                QlmLicense.LogEvent(1, 35, ClassName, _loc1_.Message);
            }

            return _loc2_;
        }

        /// <summary>
        /// Applies IsLangResource.SetResource when the algorithm is Aes. The second argument is
        /// built as in EncryptPath, but from the current lowercased dbPath rather than from the
        /// stored text.
        /// </summary>
        private String DecryptPath(String value, String path)
        {
            path = path.ToLower();
            try
            {
                if (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
                {
                    return IsLangResource.SetResource(value, path + LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()),
                                                      Encoding.Unicode);
                }

                return value;
            }
            catch
            {
                // On any failure, the stored text is returned unchanged. CheckDbStatus then
                // compares that raw text with dbPath.
                return value;
            }
        }

        /// <summary>
        /// Used for the Offline, OfflineStartDate and OfflineDuration node attributes. With any
        /// algorithm other than Aes, values are stored as plain text.
        /// </summary>
        private String EncryptValue(String value)
        {
            if (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                return IsLangResource.GetResource(value, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), Encoding.Unicode);
            }

            return value;
        }

        /// <summary>
        /// Reverses EncryptValue under the same Aes condition. The Read*Attribute helpers call it
        /// only when their decrypt flag is set.
        /// </summary>
        private String DecryptValue(String value)
        {
            if (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                return IsLangResource.SetResource(value, LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), Encoding.Unicode);
            }

            return value;
        }

        /// <summary>
        /// Creates a new database at file. The root gets an empty Nodes child, a DbPath attribute,
        /// and only the non-empty key fields currently held in memory. This method also repoints
        /// dbPath to file.
        /// </summary>
        public XmlDocument CreateFloatingLicenseFile(String file)
        {
            var _loc1_ = new XmlDocument();
            dbPath = file;
            var _loc2_ = _loc1_.CreateElement("QlmFloatingLicenses");
            _loc1_.AppendChild(_loc2_);
            var _loc3_ = _loc1_.CreateElement("Nodes");
            _loc2_.AppendChild(_loc3_);
            AppendAttribute(_loc1_, _loc2_, "DbPath", EncryptPath(dbPath));
            if (!String.IsNullOrEmpty(activationKey))
            {
                AppendAttribute(_loc1_, _loc2_, "ActivationKey", activationKey);
            }

            if (!String.IsNullOrEmpty(computerKey))
            {
                AppendAttribute(_loc1_, _loc2_, "ComputerKey", computerKey);
            }

            if (!String.IsNullOrEmpty(computerID))
            {
                AppendAttribute(_loc1_, _loc2_, "ComputerID", computerID);
            }

            try
            {
                _loc1_.Save(file);
            }
            catch (Exception _loc4_)
            {
                QlmLicense.LogEvent(1, 40, ClassName, _loc4_.Message);
                // A failed save is logged and rethrown, so callers such as RestoreDbDocument
                // propagate it.
                throw;
            }

            return _loc1_;
        }

        /// <summary>
        /// Restores the database from dbPath + ".bak", which CreateBackupFile fills with
        /// registration data and no seats, and loads it. Without a backup, a new file is created.
        /// Either way, the current file's contents are overwritten.
        /// </summary>
        private XmlDocument RestoreDbDocument()
        {
            var _loc1_ = dbPath + ".bak";
            XmlDocument _loc2_ = null;
            if (File.Exists(_loc1_))
            {
                File.Copy(_loc1_, dbPath, true);
                // Loads through LoadDbDocument again, so the restored file gets the same retry
                // handling.
                _loc2_ = LoadDbDocument();
            }
            else
            {
                _loc2_ = CreateFloatingLicenseFile(dbPath);
            }

            return _loc2_;
        }

        /// <summary>
        /// Sets one attribute on the element at xpath while holding the lock, creating the
        /// attribute if needed. It returns true or throws after logging.
        /// </summary>
        private Boolean SetAttribute(String nodeName, String xpath, String name, String value)
        {
            try
            {
                using (new LockFile(lockFilePath, nodeName))
                {
                    var _loc2_ = LoadDbDocument();
                    if (_loc2_ == null)
                    {
                        throw new Exception("The floating license file could not be loaded.");
                    }

                    var _loc4_ = _loc2_.SelectSingleNode(xpath);
                    if (_loc4_ != null)
                    {
                        XmlAttribute _loc5_ = null;
                        try
                        {
                            // Looks up the existing attribute first, so repeated calls overwrite
                            // the value instead of adding duplicates.
                            _loc5_ = _loc4_.Attributes[name];
                            if (_loc5_ == null)
                            {
                                _loc5_ = _loc2_.CreateAttribute(name);
                                _loc4_.Attributes.Append(_loc5_);
                            }
                        }
                        catch
                        {
                            _loc5_ = _loc2_.CreateAttribute(name);
                            _loc4_.Attributes.Append(_loc5_);
                        }

                        if (_loc5_ != null)
                        {
                            _loc5_.Value = value;
                        }
                    }
                    else
                    {
                        var _loc6_ = _loc2_.DocumentElement;
                        // Path.GetFileName takes the last '/' segment as the element name, for
                        // example "QlmFloatingLicenses/Extra" gives "Extra".
                        var _loc7_ = Path.GetFileName(xpath);
                        var _loc3_ = _loc2_.CreateElement(_loc7_);
                        var _loc8_ = _loc2_.CreateAttribute(name);
                        _loc8_.Value = value;
                        _loc3_.Attributes.Append(_loc8_);
                    }

                    // Saves the whole document back over dbPath while still inside the lock.
                    _loc2_.Save(dbPath);
                }
            }
            catch (Exception _loc9_)
            {
                QlmLicense.LogEvent(1, 45, ClassName, _loc9_.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Writes several attributes in one locked load-and-save. Each record's Key is the
        /// element's XPath, Value the attribute name and Details the attribute value. For example,
        /// ("QlmFloatingLicenses", "DbPath", x) sets DbPath on the root.
        /// </summary>
        private Boolean SetAttributes(String nodeName, List<KeyValueRecord> records)
        {
            try
            {
                using (new LockFile(lockFilePath, nodeName))
                {
                    // No null check here. An unloadable document raises a NullReferenceException,
                    // which is logged and rethrown below.
                    var _loc1_ = LoadDbDocument();
                    XmlNode _loc2_ = null;
                    var _loc3_ = String.Empty;
                    foreach (var _loc4_ in records)
                    {
                        // _loc3_ stays empty, so for any non-empty Key the element is selected
                        // again for every record.
                        if (String.Compare(_loc4_.Key, _loc3_) != 0)
                        {
                            _loc2_ = _loc1_.SelectSingleNode(_loc4_.Key);
                        }

                        if (_loc2_ != null)
                        {
                            XmlAttribute _loc5_ = null;
                            try
                            {
                                _loc5_ = _loc2_.Attributes[_loc4_.Value];
                                if (_loc5_ == null)
                                {
                                    _loc5_ = _loc1_.CreateAttribute(_loc4_.Value);
                                    _loc2_.Attributes.Append(_loc5_);
                                }
                            }
                            catch
                            {
                                _loc5_ = _loc1_.CreateAttribute(_loc4_.Value);
                                _loc2_.Attributes.Append(_loc5_);
                            }

                            if (_loc5_ != null)
                            {
                                _loc5_.Value = _loc4_.Details;
                            }
                        }
                        else
                        {
                            var _loc6_ = _loc1_.DocumentElement;
                            var _loc7_ = Path.GetFileName(_loc4_.Key);
                            var _loc9_ = _loc1_.CreateElement(_loc7_);
                            var _loc8_ = _loc1_.CreateAttribute(_loc4_.Value);
                            _loc8_.Value = _loc4_.Details;
                            _loc9_.Attributes.Append(_loc8_);
                        }
                    }

                    // A single save covers all records, so other processes never see only part of
                    // them written.
                    _loc1_.Save(dbPath);
                }
            }
            catch (Exception _loc10_)
            {
                QlmLicense.LogEvent(1, 50, ClassName, _loc10_.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Sets each name/value pair as an attribute on the single element at xpath, under the
        /// lock, then saves once.
        /// </summary>
        private Boolean SetNodeAttributes(String nodeName, String xpath, List<NameValuePair> values)
        {
            try
            {
                using (new LockFile(lockFilePath, nodeName))
                {
                    var _loc1_ = LoadDbDocument();
                    var _loc3_ = _loc1_.SelectSingleNode(xpath);
                    // When xpath matches nothing, no save happens and the method still returns
                    // true.
                    if (_loc3_ != null)
                    {
                        foreach (var _loc2_ in values)
                        {
                            XmlAttribute _loc4_ = null;
                            try
                            {
                                _loc4_ = _loc3_.Attributes[_loc2_.Name];
                                if (_loc4_ == null)
                                {
                                    _loc4_ = _loc1_.CreateAttribute(_loc2_.Name);
                                    _loc3_.Attributes.Append(_loc4_);
                                }
                            }
                            catch
                            {
                                _loc4_ = _loc1_.CreateAttribute(_loc2_.Name);
                                _loc3_.Attributes.Append(_loc4_);
                            }

                            if (_loc4_ != null)
                            {
                                _loc4_.Value = _loc2_.Value;
                            }
                        }

                        _loc1_.Save(dbPath);
                    }
                }
            }
            catch (Exception _loc5_)
            {
                QlmLicense.LogEvent(1, 55, ClassName, _loc5_.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Sets attributes on the Node element whose Name matches nodeName, ignoring case. Only the
        /// first match is changed and saved.
        /// </summary>
        private Boolean SetFloatingNodeAttributes(String nodeName, List<NameValuePair> values)
        {
            try
            {
                using (new LockFile(lockFilePath, nodeName))
                {
                    var _loc1_ = LoadDbDocument();
                    var _loc6_ = _loc1_.SelectNodes("QlmFloatingLicenses/Nodes/Node");
                    foreach (XmlNode _loc4_ in _loc6_)
                    {
                        if (_loc4_ != null)
                        {
                            var _loc2_ = _loc4_.Attributes["Name"];
                            // A Node element without a Name attribute makes this line throw, and
                            // the whole call is logged and rethrown.
                            if (String.Compare(nodeName, _loc2_.Value, true) == 0)
                            {
                                foreach (var _loc3_ in values)
                                {
                                    XmlAttribute _loc5_ = null;
                                    try
                                    {
                                        _loc5_ = _loc4_.Attributes[_loc3_.Name];
                                        if (_loc5_ == null)
                                        {
                                            _loc5_ = _loc1_.CreateAttribute(_loc3_.Name);
                                            _loc4_.Attributes.Append(_loc5_);
                                        }
                                    }
                                    catch
                                    {
                                        _loc5_ = _loc1_.CreateAttribute(_loc3_.Name);
                                        _loc4_.Attributes.Append(_loc5_);
                                    }

                                    if (_loc5_ != null)
                                    {
                                        _loc5_.Value = _loc3_.Value;
                                    }
                                }

                                _loc1_.Save(dbPath);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception _loc7_)
            {
                QlmLicense.LogEvent(1, 95, ClassName, _loc7_.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Same as GetDbDataEx1, with the major and minor versions dropped.
        /// </summary>
        public override Boolean GetDbData(out String dbPathInDb, out String dbDecryptedPathInDb, out String activationKey,
                                          out String computerKey, out String computerID, out String errorMessage)
        {
            int _loc1_;
            var _loc2_ = GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey,
                                      out computerID, out _loc1_, out _, out errorMessage);
            return _loc2_;
        }

        /// <summary>
        /// Reads the registration attributes from the root element. Every output is reset first, so
        /// it has a defined value on every return. It returns false when dbPath is unset, the file
        /// is missing, or the attributes cannot be read, and rethrows other errors after logging.
        /// </summary>
        public override Boolean GetDbDataEx1(out String dbPathInDb, out String dbDecryptedPathInDb,
                                             out String activationKey, out String computerKey, out String computerID,
                                             out Int32 majorVersion, out Int32 minorVersion, out String errorMessage)
        {
            var _loc4_ = false;
            errorMessage = String.Empty;
            try
            {
                dbPathInDb = String.Empty;
                dbDecryptedPathInDb = String.Empty;
                activationKey = String.Empty;
                computerKey = String.Empty;
                computerID = String.Empty;
                majorVersion = -1;
                minorVersion = -1;
                if (String.IsNullOrEmpty(dbPath))
                {
                    // Resources.an is used unformatted here. The missing-file case below formats
                    // it with dbPath.
                    errorMessage = Resources.an;
                    return false;
                }

                if (!File.Exists(dbPath))
                {
                    errorMessage = string.Format(Resources.an, dbPath);
                    return false;
                }

                var _loc2_ = LoadDbDocument();
                if (_loc2_ == null)
                {
                    errorMessage = string.Format(Resources.ax, dbPath);
                    return false;
                }

                var nodes = _loc2_.SelectSingleNode("QlmFloatingLicenses");
                if (nodes != null)
                {
                    try
                    {
                        // DbFullPath is stored as plain text. DbPath is passed through DecryptPath
                        // only when non-empty, since an empty value has nothing to decode.
                        dbDecryptedPathInDb = GetAttributeValue(nodes, "DbFullPath");
                        dbPathInDb = GetAttributeValue(nodes, "DbPath");
                        if (!String.IsNullOrEmpty(dbPathInDb))
                        {
                            dbPathInDb = DecryptPath(dbPathInDb, dbPath);
                        }

                        activationKey = GetAttributeValue(nodes, "ActivationKey");
                        computerKey = GetAttributeValue(nodes, "ComputerKey");
                        computerID = GetAttributeValue(nodes, "ComputerID");
                        // A missing or non-numeric version gives -1; for example, "" fails
                        // Convert.ToInt32 and falls back to the default.
                        majorVersion = GetAttributeInt(nodes, "MajorVersion", -1);
                        minorVersion = GetAttributeInt(nodes, "MinorVersion", -1);
                        _loc4_ = true;
                    }
                    catch (Exception _loc5_)
                    {
                        errorMessage = string.Format(Resources.ar, dbPath, _loc5_.Message);
                        QlmLicense.LogEvent(1, 60, ClassName, errorMessage);
                    }
                }
            }
            catch (Exception _loc6_)
            {
                errorMessage = string.Format(Resources.aq, dbPath, _loc6_.Message);
                QlmLicense.LogEvent(1, 5, ClassName, errorMessage);
                throw;
            }

            return _loc4_;
        }

        /// <summary>
        /// Adds a Node for nodeName unless one with that name already exists. It returns true in
        /// both cases and throws after logging on any error.
        /// </summary>
        private Boolean AddNode(String nodeName)
        {
            String _loc4_;
            var _loc2_ = false;
            try
            {
                _loc4_ = dbPath + ".bak";
                // Makes sure a backup exists before the first seat is written, so
                // RestoreDbDocument has a registered copy to fall back on.
                if (!File.Exists(_loc4_))
                {
                    CreateBackupFile();
                }

                using (new LockFile(lockFilePath, nodeName))
                {
                    int _loc6_;
                    // The existence check runs inside the lock, so two processes adding the same
                    // name at once cannot both append a Node.
                    if (IsNodeRegistered(nodeName, false, out _loc6_))
                    {
                        _loc2_ = true;
                    }
                    else
                    {
                        var _loc5_ = LoadDbDocument();
                        var nodes = _loc5_.SelectSingleNode("QlmFloatingLicenses/Nodes");
                        var _loc7_ = _loc5_.CreateElement("Node");
                        // No null check: a document without a Nodes element makes this line throw.
                        nodes.AppendChild(_loc7_);
                        var _loc1_ = _loc5_.CreateAttribute("Name");
                        _loc1_.Value = nodeName;
                        _loc7_.Attributes.Append(_loc1_);
                        _loc1_ = _loc5_.CreateAttribute("ActivationDate");
                        // The activation date is UTC in DATE_FORMAT using the current culture.
                        // RemoveExpiredNodes parses it with the invariant culture and falls back
                        // to the "G" format.
                        _loc1_.Value = DateTime.UtcNow.ToString(DATE_FORMAT);
                        _loc7_.Attributes.Append(_loc1_);
                        _loc1_ = _loc5_.CreateAttribute("Offline");
                        // New seats start online, with start date DateTime.MinValue and duration
                        // -1. All three values go through EncryptValue, matching what FindNode
                        // reads with decrypt set.
                        _loc1_.Value = EncryptValue("False");
                        _loc7_.Attributes.Append(_loc1_);
                        _loc1_ = _loc5_.CreateAttribute("OfflineStartDate");
                        _loc1_.Value =
                            EncryptValue(DateTime.MinValue.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
                        _loc7_.Attributes.Append(_loc1_);
                        _loc1_ = _loc5_.CreateAttribute("OfflineDuration");
                        _loc1_.Value = EncryptValue("-1");
                        _loc7_.Attributes.Append(_loc1_);
                        _loc5_.Save(dbPath);
                    }
                }
            }
            catch (Exception _loc3_)
            {
                QlmLicense.LogEvent(1, 65, ClassName, _loc3_.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Deletes the first Node whose Name matches, ignoring case, and saves. It returns false
        /// when none matches, and throws after logging on errors.
        /// </summary>
        private Boolean RemoveNode(String nodeName)
        {
            var _loc4_ = false;
            try
            {
                using (new LockFile(lockFilePath, nodeName))
                {
                    var _loc1_ = LoadDbDocument();
                    var _loc2_ = _loc1_.CreateNavigator();
                    var _loc3_ = _loc2_.Select("QlmFloatingLicenses/Nodes/Node");
                    while (_loc3_.MoveNext())
                    {
                        QlmLicense.LogEvent(4, 205, ClassName,
                                            string.Format("Searching for node {0} in floating license file.", nodeName));
                        var _loc5_ = _loc3_.Current;
                        var _loc8_ = _loc5_.GetAttribute("Name", "");
                        if (String.Compare(_loc8_, nodeName, true) == 0)
                        {
                            QlmLicense.LogEvent(4, 210, ClassName,
                                                string.Format("Found node {0} in floating license file.", nodeName));
                            // DeleteSelf edits the loaded XmlDocument through the navigator, so
                            // saving the document writes out the deletion.
                            _loc5_.DeleteSelf();
                            _loc1_.Save(dbPath);
                            _loc4_ = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception _loc6_)
            {
                QlmLicense.LogEvent(1, 70, ClassName, _loc6_.Message);
                throw;
            }

            return _loc4_;
        }

        /// <summary>
        /// Deletes every Node whose name is in nodeNames in one locked pass, saving only if
        /// something was removed. Each matched name is removed from the caller's list.
        /// </summary>
        private Boolean RemoveNodes(List<String> nodeNames)
        {
            var _loc2_ = false;
            try
            {
                using (new LockFile(lockFilePath, _nodeName))
                {
                    var _loc3_ = LoadDbDocument();
                    var _loc1_ = _loc3_.CreateNavigator();
                    var _loc5_ = _loc1_.Select("QlmFloatingLicenses/Nodes/Node");
                    while (_loc5_.MoveNext())
                    {
                        var _loc7_ = _loc5_.Current;
                        var _loc8_ = _loc7_.GetAttribute("Name", "");
                        var _loc6_ = 0;
                        foreach (var _loc4_ in nodeNames)
                        {
                            if (String.Compare(_loc8_, _loc4_, true) == 0)
                            {
                                _loc7_.DeleteSelf();
                                // After a deletion the node set is selected again and iteration
                                // starts over from the first Node.
                                _loc5_ = _loc1_.Select("QlmFloatingLicenses/Nodes/Node");
                                _loc2_ = true;
                                // _loc6_ is the matched name's position in nodeNames, so the entry
                                // just handled is dropped and cannot match again.
                                nodeNames.RemoveAt(_loc6_);
                                break;
                            }

                            _loc6_++;
                        }
                    }

                    if (_loc2_)
                    {
                        _loc3_.Save(dbPath);
                    }
                }
            }
            catch (Exception _loc9_)
            {
                QlmLicense.LogEvent(1, 75, ClassName, _loc9_.Message);
                throw;
            }

            return _loc2_;
        }

        /// <summary>
        /// Retries FindNode only when it throws. A clean not-found result returns false
        /// immediately, and false is also returned after all retries fail.
        /// </summary>
        private bool IsNodeRegistered(String nodeName, bool addNodeToList, out Int32 numNodes)
        {
            numNodes = 0;
            for (var _loc2_ = 0; _loc2_ < ConcurrentAccessRetries; _loc2_++)
            {
                try
                {
                    // The NodeInfo output is discarded; only the found flag and the count are
                    // returned.
                    return FindNode(nodeName, addNodeToList, out _, out numNodes);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
            }

            return false;
        }

        /// <summary>
        /// Same retry rule as IsNodeRegistered, but also returns the node's details. nodeInfo stays
        /// null unless the node was found.
        /// </summary>
        private Boolean FindNodeWithRetries(String nodeName, Boolean addNodeToList, out NodeInfo nodeInfo, out Int32 numNodes)
        {
            numNodes = 0;
            nodeInfo = null;
            for (var _loc4_ = 0; _loc4_ < ConcurrentAccessRetries; _loc4_++)
            {
                try
                {
                    QlmLicense.LogEvent(4, 115, ClassName,
                                        string.Format("Checking if node {0} is registered.", _nodeName));
                    return FindNode(nodeName, addNodeToList, out nodeInfo, out numNodes);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
            }

            return false;
        }

        /// <summary>
        /// Removes seats that have timed out. It returns the number removed, or -1 when none
        /// qualified. It throws after logging, and EnableAutomaticRegistration is always restored
        /// afterwards.
        /// </summary>
        private Int32 RemoveExpiredNodes()
        {
            var _loc8_ = -1;
            var _loc6_ = EnableAutomaticRegistration;
            // Automatic registration is off for the duration of the scan and removal, and the
            // finally block restores the earlier value.
            EnableAutomaticRegistration = false;
            try
            {
                // Reads a snapshot of the file without the lock. RemoveNodes then deletes by name,
                // so seats deleted by another process in between are simply not matched.
                var _loc7_ = new XPathDocument(dbPath);
                var _loc6_2 = _loc7_.CreateNavigator();
                var _loc1_ = new List<String>();
                var _loc2_ = _loc6_2.Select("QlmFloatingLicenses/Nodes/Node");
                while (_loc2_.MoveNext())
                {
                    var _loc4_ = _loc2_.Current;
                    var _loc7_2 = ReadBoolAttribute(_loc4_, "Offline", false, true);
                    var _loc9_ = _loc4_.GetAttribute("Name", "");
                    var _loc3_ = false;
                    // A RemoveNodeTimeout of -1 disables expiry by activation age.
                    if (RemoveNodeTimeout != -1)
                    {
                        var _loc11_ = _loc4_.GetAttribute("ActivationDate", "");
                        if (!String.IsNullOrEmpty(_loc11_))
                        {
                            try
                            {
                                DateTime _loc5_;
                                try
                                {
                                    _loc5_ = DateTime.ParseExact(_loc11_, DATE_FORMAT, CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    _loc5_ = DateTime.ParseExact(_loc11_, "G", null);
                                }

                                var _loc6_3 = DateTime.UtcNow - _loc5_;
                                // Example: with RemoveNodeTimeout 60, a seat activated 61 minutes
                                // ago is removed, and one activated 60 minutes ago is kept.
                                if (_loc6_3.TotalMinutes > RemoveNodeTimeout)
                                {
                                    _loc1_.Add(_loc9_);
                                    _loc3_ = true;
                                }
                            }
                            catch
                            {
                                // An activation date that neither format can parse makes the seat
                                // count as expired.
                                _loc1_.Add(_loc9_);
                                _loc3_ = true;
                            }
                        }
                    }

                    // Only offline seats not already marked are checked against their offline
                    // window.
                    if ((!_loc3_) && (_loc7_2))
                    {
                        var _loc10_ = ReadDateAttribute(_loc4_, "OfflineStartDate", DateTime.MinValue, true);
                        var _loc5_2 = ReadIntAttribute(_loc4_, "OfflineDuration", -1, true);
                        var _loc6_4 = DateTime.UtcNow - _loc10_;
                        // Duration is in hours. For example, a start 10 hours ago with duration 8
                        // gives 10 >= 8, so the seat is removed. A stored duration of -1 makes any
                        // offline seat expire.
                        if (_loc6_4.TotalHours >= _loc5_2)
                        {
                            _loc1_.Add(_loc9_);
                            _loc3_ = true;
                        }
                    }
                }

                if (_loc1_.Count > 0)
                {
                    _loc8_ = _loc1_.Count;
                    // RemoveNodes empties _loc1_ as it matches, which is why the count is taken
                    // before the call.
                    RemoveNodes(_loc1_);
                }
            }
            catch (Exception _loc61)
            {
                QlmLicense.LogEvent(1, 80, ClassName, _loc61.Message);
                throw;
            }
            finally
            {
                EnableAutomaticRegistration = _loc6_;
            }

            return _loc8_;
        }

        /// <summary>
        /// Searches Node elements for nodeName, ignoring case, and fills NodeInfo for the first
        /// match. index counts 1-based positions. Example with nodes A, B, C: finding B gives 2
        /// when addNodeToList is false, and 3, the total, when true. A miss gives the total.
        /// </summary>
        private Boolean FindNode(String nodeName, Boolean addNodeToList, out NodeInfo nodeInfo, out int index)
        {
            var _loc8_ = false;
            index = 0;
            nodeInfo = null;
            try
            {
                var _loc3_ = new XPathDocument(dbPath);
                var _loc4_ = _loc3_.CreateNavigator();
                var _loc6_ = _loc4_.Select("QlmFloatingLicenses/Nodes/Node");
                while (_loc6_.MoveNext())
                {
                    index = index + 1;
                    // Once a match is found, later iterations only keep counting, so only the
                    // first match is reported.
                    if (_loc8_)
                    {
                        continue;
                    }

                    var _loc7_ = _loc6_.Current;
                    var _loc2_ = _loc7_.GetAttribute("Name", "");
                    if (String.Compare(_loc2_, nodeName, true) == 0)
                    {
                        _loc8_ = true;
                        nodeInfo = new NodeInfo();
                        nodeInfo.NodeName = _loc2_;
                        nodeInfo.Offline = ReadBoolAttribute(_loc7_, "Offline", false, true);
                        nodeInfo.OfflineStartDate = ReadDateAttribute(_loc7_, "OfflineStartDate", DateTime.MinValue, true);
                        nodeInfo.OfflineDuration = ReadIntAttribute(_loc7_, "OfflineDuration", -1, true);
                        // UserData1 is read without decryption and then passed through
                        // EncryptForCommunication, the same treatment GetUserData1 gives the
                        // shared value.
                        var _loc9_ = ReadStringAttribute(_loc7_, "UserData1", "", false);
                        nodeInfo.UserData1 = EncryptForCommunication(_loc9_);
                        // With addNodeToList false, the loop stops at the match, so index is the
                        // match's position rather than the node count.
                        if (!addNodeToList)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception _ex)
            {
                QlmLicense.LogEvent(1, 85, ClassName, _ex.Message);
                // Read errors are rethrown, which is what the retry wrappers catch.
                throw;
            }

            return _loc8_;
        }

        /// <summary>
        /// Retries only on exceptions. After all attempts fail, it returns an empty string, which
        /// callers count as zero nodes.
        /// </summary>
        private String GetNodeNamesAndActivationDatesWithRetry()
        {
            for (var _loc2_ = 0; _loc2_ < ConcurrentAccessRetries; _loc2_++)
            {
                String _loc1_;
                try
                {
                    _loc1_ = GetNodeNamesAndActivationDates();
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                    continue;
                }

                return _loc1_;
            }

            return String.Empty;
        }

        /// <summary>
        /// Counts Node elements in a fresh read of the file. Any read error is logged and counted
        /// as 0.
        /// </summary>
        private Int32 GetNumberOfNodes()
        {
            try
            {
                var _loc3_ = new XPathDocument(dbPath);
                var _loc2_ = _loc3_.CreateNavigator();
                var _loc4_ = _loc2_.Select("QlmFloatingLicenses/Nodes/Node");
                return _loc4_.Count;
            }
            catch (Exception _loc1_)
            {
                QlmLicense.LogEvent(1, 90, ClassName, _loc1_.Message);
            }

            return 0;
        }

        /// <summary>
        /// Builds "Name:ActivationDate;" for each Node, e.g. "A:x;B:y;". Read errors are logged and
        /// rethrown so the retry wrapper can try again.
        /// </summary>
        private String GetNodeNamesAndActivationDates()
        {
            var _loc2_ = String.Empty;
            try
            {
                var _loc5_ = new XPathDocument(dbPath);
                var _loc6_ = _loc5_.CreateNavigator();
                var _loc7_ = _loc6_.Select("QlmFloatingLicenses/Nodes/Node");
                while (_loc7_.MoveNext())
                {
                    var _loc8_ = _loc7_.Current;
                    var _loc3_ = _loc8_.GetAttribute("Name", "");
                    var _loc1_ = _loc8_.GetAttribute("ActivationDate", "");
                    _loc2_ += string.Format("{0}:{1};", _loc3_, _loc1_);
                }
            }
            catch (Exception _loc4_)
            {
                QlmLicense.LogEvent(1, 90, ClassName, _loc4_.Message);
                throw;
            }

            return _loc2_;
        }

        /// <summary>
        /// Writes the navigator's subtree, indented, over dbPath. It takes no lock.
        /// </summary>
        private void SaveNavigator(XPathNavigator navigator)
        {
            var _loc1_ = new XmlWriterSettings();
            _loc1_.Indent = true;
            using (var _loc2_ = XmlWriter.Create(dbPath, _loc1_))
            {
                navigator.WriteSubtree(_loc2_);
                _loc2_.Close();
            }
        }

        /// <summary>
        /// Returns the attribute's text, or an empty string when the attribute is missing or the
        /// lookup throws.
        /// </summary>
        private String GetAttributeValue(XmlNode node, String name)
        {
            String _loc4_ = string.Empty;
            try
            {
                var _loc3_ = node.Attributes[name];
                if (_loc3_ != null)
                {
                    _loc4_ = _loc3_.Value;
                }
            }
            catch
            {
            }

            return _loc4_;
        }

        /// <summary>
        /// Example: "7" gives 7. A missing attribute, "" or "abc" gives defaultValue.
        /// </summary>
        private Int32 GetAttributeInt(XmlNode node, String name, Int32 defaultValue)
        {
            int _loc4_ = defaultValue;
            try
            {
                var _loc3_ = node.Attributes[name];
                if (_loc3_ != null)
                {
                    _loc4_ = Convert.ToInt32(_loc3_.Value);
                }
            }
            catch
            {
            }

            return _loc4_;
        }

        /// <summary>
        /// Reads a boolean attribute. The text is decoded first only when decrypt is true and the
        /// algorithm is Aes, and parsed with Convert.ToBoolean, which accepts "True" or "false" in
        /// any case. Anything unreadable yields defaultValue.
        /// </summary>
        private Boolean ReadBoolAttribute(XPathNavigator navigator, String name, Boolean defaultValue, Boolean decrypt)
        {
            Boolean _loc4_ = defaultValue;
            var _loc3_ = navigator.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(_loc3_))
            {
                try
                {
                    if ((decrypt) && (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes))
                    {
                        _loc3_ = DecryptValue(_loc3_);
                    }

                    _loc4_ = Convert.ToBoolean(_loc3_);
                }
                catch
                {
                }
            }

            return _loc4_;
        }

        /// <summary>
        /// Parses with DATE_FORMAT and the invariant culture, matching how SetOfflineModeEx writes
        /// OfflineStartDate. Missing or unparsable text yields defaultValue.
        /// </summary>
        private DateTime ReadDateAttribute(XPathNavigator navigator, String name, DateTime defaultValue, Boolean decrypt)
        {
            DateTime _loc4_ = defaultValue;
            var _loc3_ = navigator.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(_loc3_))
            {
                try
                {
                    if ((decrypt) && (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes))
                    {
                        _loc3_ = DecryptValue(_loc3_);
                    }

                    _loc4_ = DateTime.ParseExact(_loc3_, DATE_FORMAT, CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }

            return _loc4_;
        }

        /// <summary>
        /// Same decode rule as ReadBoolAttribute. Missing or non-numeric text, for example after a
        /// failed decode, yields defaultValue.
        /// </summary>
        private Int32 ReadIntAttribute(XPathNavigator navigator, String name, Int32 defaultValue, Boolean decrypt)
        {
            Int32 _loc4_ = defaultValue;
            var _loc3_ = navigator.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(_loc3_))
            {
                try
                {
                    if ((decrypt) && (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes))
                    {
                        _loc3_ = DecryptValue(_loc3_);
                    }

                    _loc4_ = Convert.ToInt32(_loc3_);
                }
                catch
                {
                }
            }

            return _loc4_;
        }

        /// <summary>
        /// Returns the attribute text, decoded when requested. If decoding throws, the raw text is
        /// returned. A missing attribute yields the empty string from GetAttribute.
        /// </summary>
        private String ReadStringAttribute(XPathNavigator navigator, String name, String defaultValue, Boolean decrypt)
        {
            var _loc3_ = navigator.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(_loc3_))
            {
                try
                {
                    if ((decrypt) && (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes))
                    {
                        _loc3_ = DecryptValue(_loc3_);
                    }
                }
                catch
                {
                }
            }

            return _loc3_;
        }

        #endregion Methods

        #region Nested Types

        #region Nested type: NameValuePair

        /// <summary>
        /// One attribute name and value to write. SetNodeAttributes and SetFloatingNodeAttributes
        /// apply each pair as an attribute on the target element.
        /// </summary>
        private class NameValuePair
        {
            #region Fields

            public string Name;

            public string Value;

            #endregion Fields

            #region Constructors and Destructors

            public NameValuePair(string name, string value)
            {
                this.Name = name;
                this.Value = value;
            }

            #endregion Constructors and Destructors
        }

        #endregion Nested type: NameValuePair

        #endregion Nested Types
    }
}
