/*
 * Keeps floating-seat license state in one XML file on disk. The root element holds the registered
 * keys and the stored database path, and one child element per node records who holds a seat.
 * Constructors set the node name and build a QlmFloatingLicenseValidator, and InitializeDb
 * resolves the path, derives the lock name next to it and loads the stored keys into inherited
 * fields. Activation, release and queries read the file through GetDb or an XPathDocument and
 * write it under a FileLock built from that lock name. Most reads that can meet a half-written
 * file retry MAX_RETRIES times, sleeping RETRY_DELAY between tries. Per-node values pass through
 * EncrypDf and the Get* readers, which encrypt and decrypt only when IsQlmLicense64 is 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using Bratelor.Legacy.XmlCrypt;

namespace QlmLicenseLib
{
    /// <summary>
    /// This is the floating license manager component for .NET based applications. It provides APIs to register and activate floating seat licenses.
    /// </summary>
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Source tag passed with the trace messages that IsOffline emits.
        /// </summary>
        private const string sMethod = "QlmFloatingLicenseMgr";

        /// <summary>
        /// Name handed to every FileLock in this class. Only InitializeDb sets it, to a fixed file
        /// name in the directory of the database, so every process that opens the same database
        /// locks on the same name. InitializeDb must run before any locked write.
        /// </summary>
        private string _strMutex = string.Empty;
        private SecureString _tempPassword = new SecureString();

        /// <summary>
        /// Uses the machine name as the node name, so each computer holds at most one seat under
        /// its own name. A new license object is built, and the validator accepts older versions
        /// and reads its data through the base class providers.
        /// </summary>
        public QlmFloatingLicenseMgr()
        {
            _nodeName = SystemInformation.ComputerName;
            computerName = SystemInformation.ComputerName;
            licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, LicenseDataProvider, NodeDataProvider);
            SetComputerName();
        }

        /// <summary>
        /// Same as the default constructor, except that the caller chooses the node name under
        /// which the seat is held and written.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName)
        {
            _nodeName = nodeName;
            computerName = SystemInformation.ComputerName;
            licenseValidator = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, LicenseDataProvider, NodeDataProvider);
            SetComputerName();
        }

        /// <summary>
        /// Uses a caller-supplied license object instead of building one. No database is opened, so
        /// InitializeDb must still be called before any read or write.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;
            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, LicenseDataProvider, NodeDataProvider);
            computerName = SystemInformation.ComputerName;
            SetComputerName();
        }

        /// <summary>
        /// Loads the license settings from the resolved settings file before building the
        /// validator. computerName is assigned only through SetComputerName here.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(PathResolver.Resolve(settingsFile));
            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, LicenseDataProvider, NodeDataProvider);
            SetComputerName();
        }

        /// <summary>
        /// Also opens the database with registerDb false, so nothing is written. InitializeDb
        /// catches its own failures, so a bad path does not stop construction; the outcome and
        /// message are discarded, and later calls report the problem through GetDbError.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
        {
            bool licenseRegistered;
            string errorMessage;

            _nodeName = nodeName;
            QlmLicense license = new QlmLicense(true);
            license.LoadSettings(PathResolver.Resolve(settingsFile));
            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, LicenseDataProvider, NodeDataProvider);
            InitializeDb(dbPath, dbPassword, false, out licenseRegistered, out errorMessage);
            SetComputerName();
        }

        /// <summary>
        /// Same as the previous constructor but with a ready license object. A failure to open the
        /// database is again silent at construction time.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
        {
            bool licenseRegistered;
            string errorMessage;

            _nodeName = nodeName;
            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, LicenseDataProvider, NodeDataProvider);
            InitializeDb(dbPath, dbPassword, false, out licenseRegistered, out errorMessage);
            SetComputerName();
        }

        /// <summary>
        /// Write-only. It swaps the license inside the existing validator, so the version handling
        /// and data providers chosen by the constructor stay in place.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                licenseValidator.License = (QlmLicense)value;
            }
        }

        /// <summary>
        /// Builds a fresh validator with the one-argument constructor. The version handling and
        /// providers passed by the constructors are therefore not given here, and MajorVersion and
        /// MinorVersion set on the previous validator are not copied over.
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                QlmLicense license = new QlmLicense(true);
                license.LoadSettings(PathResolver.Resolve(value));
                licenseValidator = new QlmFloatingLicenseValidator(license);
            }
        }

        /// <summary>
        /// The node name is the key used for per-node updates and the lock owner for most writes.
        /// Changing it moves later operations to another node element.
        /// </summary>
        public override string NodeName
        {
            get
            {
                return _nodeName;
            }
            set
            {
                _nodeName = value;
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

        /// <summary>
        /// This manager only works with the XML file store.
        /// </summary>
        public override FloatingDbType DbType
        {
            get
            {
                return FloatingDbType.DbXml;
            }
        }

        /// <summary>
        /// Reads the key from the file on each call rather than returning the cached field. Any
        /// read failure gives an empty string.
        /// </summary>
        public override string GetActivationKey()
        {
            string dbPathInDb, dbDecryptedPathInDb, activationKeyInDb, computerKeyInDb, computerIDInDb, errorMessage;

            if (GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKeyInDb, out computerKeyInDb, out computerIDInDb, out errorMessage))
                return activationKeyInDb;

            return string.Empty;
        }

        /// <summary>
        /// Never throws: every failure lands in the catch, which fills errrorMessage and returns
        /// false. On success the cached keys, versions and lock name are ready for the other
        /// methods.
        /// </summary>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errrorMessage)
        {
            bool bSuccess = false;

            errrorMessage = string.Empty;
            licenseRegistered = false;

            try
            {
                // Every later read and write goes through the field set here, so a relative or
                // tokenised path is resolved once.
                string resolvedPath = PathResolver.Resolve(dbPath);
                this.dbPath = resolvedPath;
                // The lock file name sits beside the database, so managers that point at the same
                // database contend for the same lock.
                _strMutex = Path.Combine(Path.GetDirectoryName(resolvedPath), StringDecoder.GetMessage(390076));

                if (!File.Exists(resolvedPath))
                    throw new Exception(string.Format(QlmLibraryMessages.kErrorDbFileNotFound, resolvedPath));

                // A read-only file would make every later Save fail, so it is rejected up front.
                if ((File.GetAttributes(resolvedPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new Exception(string.Format(QlmLibraryMessages.kErrorCannotAccessDb, resolvedPath));

                // Only the file extension is checked; the content is not inspected here.
                if (!IsDbFileValid(dbPath))
                    throw new Exception(string.Format(QlmLibraryMessages.kErrorInvalidDbFile, resolvedPath));

                string dbPathInDb, dbDecryptedPathInDb, activationKeyInDb, computerKeyInDb, computerIDInDb, errorMessage;
                int majorVersionInDb, minorVersionInDb;

                // Returns false when the file cannot be read or its root element is missing. That
                // is treated as a corrupt database.
                if (!GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKeyInDb, out computerKeyInDb, out computerIDInDb, out majorVersionInDb, out minorVersionInDb, out errorMessage))
                    throw new Exception(string.Format(QlmLibraryMessages.kErrorCannotReadDbData, dbPath, NodeName));

                // A non-blank activation key is the only test for "registered". The computer key
                // and ID are copied along with it, and the stored versions are pushed into the
                // validator so that later validation matches the registered product version.
                licenseRegistered = !StrUtils.IsNullOrBlank(activationKeyInDb);
                if (licenseRegistered)
                {
                    activationKey = activationKeyInDb;
                    computerKey = computerKeyInDb;
                    computerID = computerIDInDb;
                    majorVersion = majorVersionInDb;
                    minorVersion = minorVersionInDb;
                    licenseValidator.MajorVersion = majorVersion;
                    licenseValidator.MinorVersion = minorVersion;
                }

                if (registerDb)
                {
                    // In this method dbPath is the parameter, not the resolved field, so both
                    // stored values are the path text the caller passed. One is encrypted with
                    // that same path as part of its key, so it can only be read back by a manager
                    // whose dbPath pads to the same text.
                    List<LockRecord> records = new List<LockRecord>(2);
                    records.Add(new LockRecord(StringDecoder.GetMessage(390087), StringDecoder.GetMessage(390140), EncrypDb(dbPath)));
                    records.Add(new LockRecord(StringDecoder.GetMessage(390087), StringDecoder.GetMessage(390123), dbPath));
                    bSuccess = UpdateXMLElement(_nodeName, records);
                }
                else
                    bSuccess = true;

                // The base class is notified only when the database was both opened and, if asked,
                // registered.
                if (bSuccess)
                    OnDbInitialized();
            }
            catch (Exception ex)
            {
                errrorMessage = ex.Message;
                // The failure is also reported to the shared message handler, so it is visible
                // even to callers that ignore the out message.
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 10, StringDecoder.GetMessage(390131), ex.Message);
            }

            return bSuccess;
        }

        /// <summary>
        /// Writes the five license attributes onto one element under the database lock. The
        /// versions come from the validator, so they are the ones loaded by InitializeDb or the
        /// validator defaults. If the element does not exist, UpdateXMLElement writes nothing yet
        /// still returns true.
        /// </summary>
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            List<NameValuePair> keyValPairs = new List<NameValuePair>(3);
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(392401), activationKey));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(392456), computerKey));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(392452), computerID));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(392479), LicenseValidator.MajorVersion.ToString()));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(392481), LicenseValidator.MinorVersion.ToString()));

            bool bSuccess = UpdateXMLElement(_nodeName, StringDecoder.GetMessage(392510), keyValPairs);
            // Refreshes the side copy of the database so that the copy carries the new license
            // attributes.
            UpdateConfigurationFile();
            return bSuccess;
        }

        /// <summary>
        /// Blanks eight attributes instead of deleting them. The blank key then makes GetDbError
        /// report DbNoLicense and ValidateLicense fail.
        /// </summary>
        public override bool UnregisterLicense()
        {
            List<NameValuePair> keyValPairs = new List<NameValuePair>(3);
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(392569), string.Empty));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(392602), string.Empty));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(386232), string.Empty));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(386246), string.Empty));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(386269), string.Empty));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(386431), string.Empty));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(386505), string.Empty));
            keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(386589), string.Empty));

            bool bSuccess = UpdateXMLElement(_nodeName, StringDecoder.GetMessage(386602), keyValPairs);
            UpdateConfigurationFile();
            return bSuccess;
        }

        /// <summary>
        /// Keeps a copy of the db next to the db file.
        /// </summary>
        private void UpdateConfigurationFile()
        {
            string file = dbPath + StringDecoder.GetMessage(386649);

            if (File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 15, "QlmFloatingLicenseMgr", ex.Message);
                }
            }

            try
            {
                File.Copy(dbPath, file);

                XmlDocument xmlDoc = GetDb(file);
                XmlNode node = xmlDoc.SelectSingleNode(StringDecoder.GetMessage(386708));
                if (node != null)
                {
                    node.RemoveAll();
                    xmlDoc.Save(file);
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 20, "QlmFloatingLicenseMgr", ex.Message);
            }
        }

        /// <summary>
        /// The order matters. GetDbError refreshes the cached activationKey, computerKey and
        /// computerID from the file, ValidateLicense checks those fields, and only then is a seat
        /// counted and taken.
        /// </summary>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            message = string.Empty;

            QlmActivationStatus status = GetDbError(out message);
            if (status != QlmActivationStatus.DbValid)
                return status;

            int totalNumLicenses, numActiveLicenses;
            if (!ValidateLicense(out totalNumLicenses, out numActiveLicenses, out message))
                return QlmActivationStatus.InvalidLicense;

            NodeInfo nodeInfoObj;
            int numLicensesInUse;

            // isOffline true makes GetNodeInfoInternal keep scanning after a match, so
            // numLicensesInUse counts every node element, not only those up to this node.
            if (GetNodeInfo(nodeName, true, out nodeInfoObj, out numLicensesInUse))
            {
                status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(QlmLibraryMessages.kMessageAlreadyActivated, nodeName);

                int daysLeft = 0;
                string offlineMessage;
                // For a node already holding a seat and marked offline, offline mode is cleared
                // when IsOfflinePeriodValid returns true. The duration of -1 passes
                // SetOfflineModeEx unclamped.
                if (nodeInfoObj.IsOffline)
                {
                    if (IsOfflinePeriodValid(nodeInfoObj.OfflinePeriodStartDate, nodeInfoObj.OfflineDurationInDays, out daysLeft, out offlineMessage))
                    {
                        string tmpMessage;
                        SetOfflineModeEx(false, -1, out tmpMessage);
                    }
                }
            }
            else
            {
                // Expired seats are purged only when the pool looks full. Example: 5 licenses and
                // 5 in use, CleanExpired removes 1, and 5 - 1 = 4 < 5, so the node is registered.
                // With 3 in use no cleanup runs and numExpired stays 0.
                int numExpired = 0;
                if (numLicensesInUse >= totalNumLicenses)
                    numExpired = CleanExpired();

                if (numLicensesInUse - numExpired >= totalNumLicenses)
                {
                    message = string.Format(QlmLibraryMessages.kErrorNoMoreLicenses, numLicensesInUse);
                    status = QlmActivationStatus.NoMoreLicenses;
                }
                else if (RegisterNode(nodeName))
                {
                    message = string.Format(QlmLibraryMessages.kMessageActivated, nodeName);
                    status = QlmActivationStatus.Activated;
                }
                else
                    status = QlmActivationStatus.FailedToActivate;
            }

            return status;
        }

        /// <summary>
        /// A node in offline mode keeps its seat: release is refused instead of deleting the
        /// element. Exceptions from RemoveNode are turned into a message and never escape.
        /// </summary>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool bReleased = false;

            message = string.Empty;

            try
            {
                bool wasOffline;
                string errorMessage;
                if (IsOffline(out wasOffline, out errorMessage))
                {
                    message = QlmLibraryMessages.kErrorCannotReleaseOffline;
                    return false;
                }

                if (RemoveNode(nodeName))
                {
                    message = string.Format(QlmLibraryMessages.kMessageReleased, nodeName);
                    bReleased = true;
                }
                else
                    message = string.Format(QlmLibraryMessages.kErrorFailedToRelease, nodeName);
            }
            catch (Exception ex)
            {
                message = string.Format(QlmLibraryMessages.kErrorFailedToRelease, nodeName) + ex.Message;
            }

            return bReleased;
        }

        /// <summary>
        /// Only checks the database state and whether an element with this name exists; the license
        /// itself is not validated here. With isOffline false the scan stops at the first match.
        /// </summary>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            message = string.Empty;

            QlmActivationStatus status = GetDbError(out message);
            if (status != QlmActivationStatus.DbValid)
                return status;

            int numLicensesInUse;
            if (NodeExists(nodeName, false, out numLicensesInUse))
            {
                status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(QlmLibraryMessages.kMessageAlreadyActivated, nodeName);
            }
            else
            {
                status = QlmActivationStatus.NotActivated;
                message = string.Format(QlmLibraryMessages.kMessageNotActivated, nodeName);
            }

            return status;
        }

        /// <summary>
        /// Returns the number of active nodes
        /// </summary>
        /// <returns></returns>
        public override int GetNumberOfRegisteredNodes()
        {
            // Counts the entries between semicolons and skips empty pieces, so an empty or failed
            // read gives 0.
            string strings = GetRegisteredNodes();
            string[] nodeNames = strings.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (nodeNames != null)
            {
                return nodeNames.Length;
            }

            return -1;
        }

        /// <summary>
        /// Returns the outer XML of one selected element. An empty result with an empty message
        /// means the element is missing, while an empty result with a message means the read
        /// failed.
        /// </summary>
        public override string GetActivatedLicenses(out string message)
        {
            message = string.Empty;

            try
            {
                XmlDocument xmlDoc = GetDb();
                if (xmlDoc != null)
                {
                    XmlNode node = xmlDoc.SelectSingleNode(StringDecoder.GetMessage(386872));
                    if (node == null)
                        return string.Empty;

                    return node.OuterXml;
                }

                message = string.Format(QlmLibraryMessages.kErrorCannotFindTheDatabaseFile, dbPath);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 210, StringDecoder.GetMessage(389011), string.Format(StringDecoder.GetMessage(366273), ex.Message));
            }

            return string.Empty;
        }

        public override bool IsDbFileValid(string dbFile)
        {
            // Case-insensitive extension match only, so an upper-case extension is also accepted.
            if (string.Compare(Path.GetExtension(dbFile), StringDecoder.GetMessage(366348), true) == 0)
                return true;

            return false;
        }

        /// <summary>
        /// True means the node is to be treated as offline. Any exception is logged and yields
        /// false, so a read error looks like "online".
        /// </summary>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            NodeInfo nodeInfoObj;
            int numLicensesInUse;
            int daysLeft;
            string tmpMessage;
            bool bIsOffline = false;

            wasOffline = false;
            errorMessage = string.Empty;

            try
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 100, sMethod, string.Format(StringDecoder.GetMessage(366458), _nodeName));

                // isOffline false stops the scan at this node, which is all that is needed here.
                if (GetNodeInfo(_nodeName, false, out nodeInfoObj, out numLicensesInUse))
                {
                    QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 120, sMethod, string.Format(StringDecoder.GetMessage(366564), _nodeName, numLicensesInUse));

                    if (nodeInfoObj.IsOffline)
                    {
                        // The result is the inverse of IsOfflinePeriodValid. When it returns true,
                        // the offline flag is also cleared on disk.
                        bIsOffline = !IsOfflinePeriodValid(nodeInfoObj.OfflinePeriodStartDate, nodeInfoObj.OfflineDurationInDays, out daysLeft, out errorMessage);

                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 125, sMethod, string.Format(StringDecoder.GetMessage(364588), _nodeName, daysLeft));

                        if (!bIsOffline)
                            SetOfflineModeEx(false, -1, out tmpMessage);
                    }
                    else
                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 130, sMethod, string.Format(StringDecoder.GetMessage(364614), _nodeName));
                }
                else
                {
                    QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 135, sMethod, string.Format(StringDecoder.GetMessage(364853), _nodeName));

                    // With no element for this node, the base class state decides, and wasOffline
                    // is only ever set on this path.
                    if (GetIsOffline(out wasOffline, out errorMessage))
                    {
                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 140, sMethod, string.Format(StringDecoder.GetMessage(364907), _nodeName));
                        bIsOffline = true;
                    }
                    else
                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 145, sMethod, string.Format(StringDecoder.GetMessage(364614), _nodeName));
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 150, sMethod, string.Format(StringDecoder.GetMessage(367301), _nodeName, ex.Message));
            }

            return bIsOffline;
        }

        /// <summary>
        /// Requests the longest offline period the license allows.
        /// </summary>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            return SetOfflineModeEx(offline, licenseValidator.License.MaxGracePeriodInDays, out errorMessage);
        }

        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool bSuccess = false;

            errorMessage = string.Empty;
            try
            {
                // Clamps the duration to the license maximum. Example: a maximum of 30 days and a
                // request of 45 stores 30. Values below the maximum, including -1, pass unchanged.
                if (offlineDuration > licenseValidator.License.MaxGracePeriodInDays)
                {
                    offlineDuration = licenseValidator.License.MaxGracePeriodInDays;
                }

                // The base class product settings are updated first, and the node's own attributes
                // are written only when that succeeds.
                if (UpdateProductSettingsNode(offline, offlineDuration, out errorMessage))
                {
                    List<NameValuePair> keyValPairs = new List<NameValuePair>(3);

                    // Flag, start time and duration are stored encrypted on this node's element.
                    // GetNodeInfoInternal decrypts them into IsOffline, OfflinePeriodStartDate and
                    // OfflineDurationInDays.
                    keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(363027), EncrypDf(offline.ToString())));
                    keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(360680), EncrypDf(DateTime.Now.ToString(StringDecoder.GetMessage(360697), CultureInfo.InvariantCulture))));
                    keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(367615), EncrypDf(offlineDuration.ToString())));

                    // Targets _nodeName, so a manager can only change offline mode for its own
                    // node. If no element with that name exists, nothing is saved but true is
                    // still returned.
                    bSuccess = UpdateXMLElementInTransaction(_nodeName, keyValPairs);
                }
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }

            return bSuccess;
        }

        /// <summary>
        /// Gets the user data 1
        /// </summary>
        /// <param name="userData1"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            bool success = false;

            userData1 = string.Empty;
            errorMessage = string.Empty;

            try
            {
                XmlDocument xmlDoc = GetDb();
                if (xmlDoc == null)
                {
                    errorMessage = string.Format(QlmLibraryMessages.kErrorCannotAccessDb, dbPath);
                    return false;
                }

                XmlNode node = xmlDoc.SelectSingleNode(StringDecoder.GetMessage(373867));
                if (node != null)
                {
                    try
                    {
                        string val = GetDefNodeAttribute(node, StringDecoder.GetMessage(373974));
                        userData1 = GetUserData1FromString(val);
                        success = true;
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(QlmLibraryMessages.kErrorDbCouldNotBeAccessed, dbPath, ex.Message);
                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 60, "GetUserData1", errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(QlmLibraryMessages.kErrorDbInUse, dbPath, ex.Message);
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 5, "GetUserData1", errorMessage);
                // Unlike most readers here, a failure to read the file itself is rethrown after
                // logging.
                throw;
            }

            return success;
        }

        /// <summary>
        /// Sets the user data 1
        /// </summary>
        /// <param name="userData1"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            bool bSuccess = false;

            errorMsg = string.Empty;

            try
            {
                userData1 = GetUserData1ForString(userData1);

                List<NameValuePair> keyValPairs = new List<NameValuePair>(1);
                keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(374142), userData1));
                bSuccess = UpdateXMLElement(_nodeName, StringDecoder.GetMessage(374018), keyValPairs);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                bSuccess = false;
            }

            return bSuccess;
        }

        /// <summary>
        /// Gets the userdata1 per node
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="userData1"></param>
        /// <returns></returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            NodeInfo nodeInfoObj;
            int numLicensesInUse;

            errorMessage = string.Empty;
            userData1 = string.Empty;
            nodeInfoObj = null;

            if (GetNodeInfoInternal(nodeName, false, out nodeInfoObj, out numLicensesInUse))
            {
                userData1 = nodeInfoObj.UserData1;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Writes the converted value onto the node element whose name attribute matches, ignoring
        /// case. An unknown node saves nothing and still returns true.
        /// </summary>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            bool bSuccess = false;

            errorMessage = string.Empty;

            try
            {
                userData1 = GetUserData1ForString(userData1);

                List<NameValuePair> keyValPairs = new List<NameValuePair>(3);
                keyValPairs.Add(new NameValuePair(StringDecoder.GetMessage(374446), userData1));
                bSuccess = UpdateXMLElementInTransaction(nodeName, keyValPairs);
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }

            return bSuccess;
        }

        /// <summary>
        /// Always reads the machine name fresh and hands the license an empty string whenever a
        /// license object exists.
        /// </summary>
        private void SetComputerName()
        {
            computerName = SystemInformation.ComputerName;
            if (licenseValidator.License != null)
                licenseValidator.License.SetComputerName(string.Empty);
        }

        /// <summary>
        /// Side effect: GetDbData writes straight into the cached activationKey, computerKey and
        /// computerID fields, which ValidateLicense reads next. DbValid needs the decrypted stored
        /// path to equal the current path, ignoring case, and the file to exist.
        /// </summary>
        private QlmActivationStatus GetDbError(out string errorMessage)
        {
            string dbPathInDb, dbDecryptedPathInDb;
            QlmActivationStatus s = QlmActivationStatus.Undefined;

            errorMessage = string.Empty;

            if (GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out errorMessage))
            {
                // dbPathInDb is the decrypted attribute. If decryption fails, DecrypDb returns the
                // raw ciphertext, so the comparison fails and the code falls through to the
                // branches below.
                if (string.Compare(dbPathInDb, dbPath, true) == 0)
                {
                    if (File.Exists(dbPath))
                        return QlmActivationStatus.DbValid;

                    errorMessage = string.Format(QlmLibraryMessages.kErrorCannotFindTheDatabaseFile, dbPath);
                    return QlmActivationStatus.DbNotFound;
                }

                // A path mismatch with no key is reported as "no license" rather than as a
                // mismatch.
                if (StrUtils.IsNullOrBlank(activationKey))
                {
                    s = QlmActivationStatus.DbNoLicense;
                    errorMessage = string.Format(QlmLibraryMessages.kErrorNoLicenseKey);
                }
                else
                {
                    s = QlmActivationStatus.DbPathMismatch;
                    errorMessage = string.Format(QlmLibraryMessages.kErrorPathsDoNotMatch, dbDecryptedPathInDb, dbPath);
                }
            }
            else
            {
                // The read's own message is kept and the "not initialized" text is appended to it.
                errorMessage = errorMessage + string.Format(QlmLibraryMessages.kErrorDbNotInitialized, dbPath);

                // A read that fails before any attribute is read leaves every value blank, so it
                // reports DbNotFound. A partial read with some keys blank reports DbNoLicense.
                if (StrUtils.IsNullOrBlank(dbPathInDb))
                    s = QlmActivationStatus.DbNotFound;
                else if (StrUtils.IsNullOrBlank(activationKey) || StrUtils.IsNullOrBlank(computerID) || StrUtils.IsNullOrBlank(computerKey))
                    s = QlmActivationStatus.DbNoLicense;
                else
                    s = QlmActivationStatus.Undefined;
            }

            return s;
        }

        /// <summary>
        /// Validates the license registered in the db.
        /// </summary>
        /// <param name="totalNumLicenses"></param>
        /// <param name="numActiveLicenses"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            bool bValid = false;

            errorMsg = string.Empty;
            totalNumLicenses = -1;
            numActiveLicenses = -1;

            // The early exit needs both keys blank. If only one is blank, the validator decides.
            if (StrUtils.IsNullOrBlank(activationKey) && StrUtils.IsNullOrBlank(computerKey))
            {
                errorMsg = string.Format(QlmLibraryMessages.kErrorNoLicenseKey);
                return false;
            }

            bool lifetime = false;
            if (licenseValidator.ValidateLicense(activationKey, computerKey, computerID, out lifetime, out errorMsg))
            {
                // The seat total comes from the license. The active count is read separately from
                // the file and is returned to callers, not compared here.
                totalNumLicenses = licenseValidator.License.ProductNumLicensesForActiveLicense;
                numActiveLicenses = GetNumActiveLicenses();
                bValid = true;
            }

            return bValid;
        }

        /// <summary>
        /// Gets the data persisted in the db.
        /// </summary>
        /// <returns></returns>
        private XmlDocument GetDb()
        {
            XmlDocument dbDoc = null;
            if (!File.Exists(dbPath))
                dbDoc = CreateDb();

            for (int i = 0; i < MAX_RETRIES; ++i)
            {
                try
                {
                    dbDoc = GetDb(dbPath);
                    if (dbDoc != null)
                        break;

                    Thread.Sleep(RETRY_DELAY);
                }
                catch
                {
                    Thread.Sleep(RETRY_DELAY);
                }
            }

            if (dbDoc == null)
            {
                using (new FileLock(_strMutex, _nodeName))
                {
                    dbDoc = GetDb(dbPath);
                    if (dbDoc == null)
                        dbDoc = CreateDb();
                }
            }

            return dbDoc;
        }

        /// <summary>
        /// Loads the whole file into memory and parses it from there. FileShare.ReadWrite lets the
        /// open succeed while another process holds the file for writing.
        /// </summary>
        private XmlDocument GetDb(string file)
        {
            XmlDocument dbDoc = null;
            try
            {
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] data = new byte[fs.Length];
                    int bytesToRead = (int)fs.Length;
                    int bytesRead = 0;
                    // A single Read may return fewer bytes than asked for, so the loop keeps
                    // reading until the buffer is full or the stream ends.
                    while (bytesToRead > 0)
                    {
                        int n = fs.Read(data, bytesRead, bytesToRead);
                        if (n == 0)
                            break;

                        bytesRead += n;
                        bytesToRead -= n;
                    }

                    using (MemoryStream ms = new MemoryStream(data))
                    {
                        dbDoc = new XmlDocument();
                        dbDoc.Load(ms);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an empty or half-written file that XmlDocument.Load
                // rejects, is logged and becomes null. The caller treats null as "retry".
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 25, "QlmLicenseMgr", ex.Message);
                dbDoc = null;
            }
            return dbDoc;
        }

        /// <summary>
        /// Sets a value for a given attribute. If the attribute does not exist, it will be created.
        /// </summary>
        /// <param name="xmlDoc"></param>
        /// <param name="parentNode"></param>
        /// <param name="strAttributeName"></param>
        /// <param name="strAttributeValue"></param>
        private void SetAttribute(XmlDocument xmlDoc, XmlNode parentNode, string strAttributeName, string strAttributeValue)
        {
            try
            {
                XmlAttribute a = (XmlAttribute)xmlDoc.CreateAttribute(strAttributeName);
                parentNode.Attributes.Append(a);
                a.Value = strAttributeValue;
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 30, "QlmLicenseMgr", ex.Message);
            }
        }

        /// <summary>
        /// Encrypt database value
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private string EncrypDb(string data)
        {
            string encdata = string.Empty;

            try
            {
                data = QlmUtils.PadWithSpaces(data);
                if (licenseValidator.License.IsQlmLicense64 == 0)
                    encdata = TripleDes.Encrypt(data, data + ProductInfo.TripleDesKey, SymetricDataEncoding.Url);
                else
                    encdata = data;
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 35, "QlmLicenseMgr", ex.Message);
            }

            return encdata;
        }

        /// <summary>
        /// data is the expected plain text, which rebuilds the key used by EncrypDb. Any decryption
        /// failure returns the input unchanged.
        /// </summary>
        private string DecrypDb(string val, string data)
        {
            data = QlmUtils.PadWithSpaces(data);
            try
            {
                if (licenseValidator.License.IsQlmLicense64 == 0)
                    return TripleDes.Decrypt(val, data + ProductInfo.TripleDesKey, SymetricDataEncoding.Url);

                return val;
            }
            catch { }

            return val;
        }

        /// <summary>
        /// Uses the fixed product key only. There is no catch, so failures reach the caller; the
        /// Get* readers catch them and fall back to their defaults.
        /// </summary>
        private string EncrypDf(string val)
        {
            if (licenseValidator.License.IsQlmLicense64 == 0)
                return TripleDes.Encrypt(val, ProductInfo.TripleDesKey, SymetricDataEncoding.Url);
            return val;
        }

        private string DecrypDf(string val)
        {
            if (licenseValidator.License.IsQlmLicense64 == 0)
                return TripleDes.Decrypt(val, ProductInfo.TripleDesKey, SymetricDataEncoding.Url);
            return val;
        }

        /// <summary>
        /// Creates a floating db
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public XmlDocument CreateFloatingLicenseFile(string file)
        {
            XmlDocument xmlDoc = new XmlDocument();

            dbPath = file;

            XmlElement xrootElem = xmlDoc.CreateElement(StringDecoder.GetMessage(369576));
            xmlDoc.AppendChild(xrootElem);

            XmlElement xptElem = xmlDoc.CreateElement(StringDecoder.GetMessage(372774));
            xrootElem.AppendChild(xptElem);

            // The path is encrypted with itself as part of its key, matching the DecrypDb call in
            // GetDbDataEx1.
            SetAttribute(xmlDoc, xrootElem, StringDecoder.GetMessage(371764), EncrypDb(dbPath));

            if (!StrUtils.IsNullOrBlank(activationKey))
                SetAttribute(xmlDoc, xrootElem, StringDecoder.GetMessage(371781), activationKey);

            if (!StrUtils.IsNullOrBlank(computerKey))
                SetAttribute(xmlDoc, xrootElem, StringDecoder.GetMessage(371862), computerKey);

            if (!StrUtils.IsNullOrBlank(computerID))
                SetAttribute(xmlDoc, xrootElem, StringDecoder.GetMessage(371874), computerID);

            try
            {
                xmlDoc.Save(file);
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 40, "QlmLicenseMgr", ex.Message);
                throw;
            }

            return xmlDoc;
        }

        /// <summary>
        /// Restores the db from its copy or creates a new one.
        /// </summary>
        /// <returns></returns>
        private XmlDocument CreateDb()
        {
            string backupFile = dbPath + StringDecoder.GetMessage(371958);
            XmlDocument dbDoc = null;

            if (File.Exists(backupFile))
            {
                File.Copy(backupFile, dbPath, true);
                dbDoc = GetDb();
            }
            else
                dbDoc = CreateFloatingLicenseFile(dbPath);

            return dbDoc;
        }

        /// <summary>
        /// Update the XML element with an Id
        /// </summary>
        /// <param name="lockOwner"></param>
        /// <param name="nodeName"></param>
        /// <param name="eId"></param>
        /// <param name="eValue"></param>
        /// <returns></returns>
        private bool UpdateXMLElement(string lockOwner, string nodeName, string eId, string eValue)
        {
            try
            {
                using (new FileLock(_strMutex, lockOwner))
                {
                    XmlDocument xmlDoc = GetDb();
                    if (xmlDoc == null)
                        throw new Exception(StringDecoder.GetMessage(372106));

                    XmlNode node = xmlDoc.SelectSingleNode(nodeName);
                    if (node != null)
                    {
                        XmlAttribute attr = null;

                        try
                        {
                            attr = node.Attributes[eId];

                            if (attr == null)
                            {
                                attr = xmlDoc.CreateAttribute(eId);
                                node.Attributes.Append(attr);
                            }
                        }
                        catch
                        {
                            attr = xmlDoc.CreateAttribute(eId);
                            node.Attributes.Append(attr);
                        }

                        if (attr != null)
                            attr.Value = eValue;
                    }
                    else
                    {
                        // The missing element is named after the text after the last slash of the
                        // path and appended to the root, so it only matches the path again when
                        // that path names a direct child of the root.
                        XmlElement rootElem = xmlDoc.DocumentElement;
                        XmlElement eElem2 = xmlDoc.CreateElement(Path.GetFileName(nodeName));
                        XmlAttribute attr = xmlDoc.CreateAttribute(eId);
                        attr.Value = eValue;
                        eElem2.Attributes.Append(attr);
                        if (rootElem != null)
                            rootElem.AppendChild(eElem2);
                    }

                    xmlDoc.Save(dbPath);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and rethrown, so the "true" result only ever means
                // success.
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 45, "QlmLicenseMgr", ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Updates attributes of several XML elements in the floating database.
        /// </summary>
        /// <param name="lockOwner"></param>
        /// <param name="eValues"></param>
        /// <returns></returns>
        private bool UpdateXMLElement(string lockOwner, List<LockRecord> eValues)
        {
            try
            {
                using (new FileLock(_strMutex, lockOwner))
                {
                    XmlDocument xmlDoc = GetDb();
                    string lastPath = string.Empty;
                    XmlNode node = null;

                    foreach (LockRecord record in eValues)
                    {
                        if (string.Compare(record.NodePath, lastPath) != 0)
                            node = xmlDoc.SelectSingleNode(record.NodePath);

                        if (node != null)
                        {
                            XmlAttribute attr = null;
                            try
                            {
                                attr = node.Attributes[record.Holder];
                                if (attr == null)
                                {
                                    attr = xmlDoc.CreateAttribute(record.Holder);
                                    node.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = xmlDoc.CreateAttribute(record.Holder);
                                node.Attributes.Append(attr);
                            }
                            if (attr != null)
                                attr.Value = record.Token;
                        }
                        else
                        {
                            XmlElement rootElem = xmlDoc.DocumentElement;
                            XmlElement eElem2 = xmlDoc.CreateElement(Path.GetFileName(record.NodePath));
                            XmlAttribute attr = xmlDoc.CreateAttribute(record.Holder);
                            attr.Value = record.Token;
                            eElem2.Attributes.Append(attr);
                            if (rootElem != null)
                                rootElem.AppendChild(eElem2);
                        }
                    }

                    xmlDoc.Save(dbPath);
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 50, "QlmLicenseMgr", ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// This function updates the XML element in the floating database. Each pair holds the attribute name (e.g. TransStatus) and its value (e.g. Inactive).
        /// </summary>
        /// <param name="lockOwner"></param>
        /// <param name="nodeName"></param>
        /// <param name="eValues"></param>
        /// <returns></returns>
        private bool UpdateXMLElement(string lockOwner, string nodeName, List<NameValuePair> eValues)
        {
            try
            {
                using (new FileLock(_strMutex, lockOwner))
                {
                    XmlDocument xmlDoc = GetDb();

                    XmlNode node = xmlDoc.SelectSingleNode(nodeName);
                    if (node != null)
                    {
                        foreach (NameValuePair kv in eValues)
                        {
                            XmlAttribute attr = null;
                            try
                            {
                                attr = node.Attributes[kv.Name];
                                if (attr == null)
                                {
                                    attr = xmlDoc.CreateAttribute(kv.Name);
                                    node.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = xmlDoc.CreateAttribute(kv.Name);
                                node.Attributes.Append(attr);
                            }
                            if (attr != null)
                                attr.Value = kv.Value;
                        }
                        xmlDoc.Save(dbPath);
                    }
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 55, StringDecoder.GetMessage(414995), ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// nodeName is both the lock owner and the value matched, ignoring case, against the name
        /// attribute of each node element. Only the first match is updated and saved. With no match
        /// nothing is saved and true is still returned.
        /// </summary>
        private bool UpdateXMLElementInTransaction(string nodeName, List<NameValuePair> eValues)
        {
            try
            {
                using (new FileLock(_strMutex, nodeName))
                {
                    XmlDocument xmlDoc = GetDb();

                    foreach (XmlNode node in xmlDoc.SelectNodes(StringDecoder.GetMessage(415088)))
                    {
                        if (node == null)
                            continue;

                        XmlAttribute nameAttr = node.Attributes[StringDecoder.GetMessage(415179)];
                        if (string.Compare(nodeName, nameAttr.Value, true) != 0)
                            continue;

                        foreach (NameValuePair kv in eValues)
                        {
                            XmlAttribute attr = null;
                            try
                            {
                                attr = node.Attributes[kv.Name];
                                if (attr == null)
                                {
                                    attr = xmlDoc.CreateAttribute(kv.Name);
                                    node.Attributes.Append(attr);
                                }
                            }
                            catch
                            {
                                attr = xmlDoc.CreateAttribute(kv.Name);
                                node.Attributes.Append(attr);
                            }
                            if (attr != null)
                                attr.Value = kv.Value;
                        }
                        xmlDoc.Save(dbPath);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 95, "QlmLicenseMgr", ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Gets the db data
        /// </summary>
        /// <param name="dbPathInDb"></param>
        /// <param name="dbDecryptedPathInDb"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool GetDbData(
            out string dbPathInDb,
            out string dbDecryptedPathInDb,
            out string activationKey,
            out string computerKey,
            out string computerID,
            out string errorMessage)
        {
            int majorVersion, minorVersion;
            return GetDbDataEx1(
                out dbPathInDb,
                out dbDecryptedPathInDb,
                out activationKey,
                out computerKey,
                out computerID,
                out majorVersion,
                out minorVersion,
                out errorMessage);
        }

        /// <summary>
        /// Fills the outputs from the root element of the file. Every output is blank or -1 before
        /// any early return. A missing root element gives false with an empty message, while an
        /// exception while opening the file is logged and rethrown.
        /// </summary>
        public override bool GetDbDataEx1(
            out string dbPathInDb,
            out string dbDecryptedPathInDb,
            out string activationKey,
            out string computerKey,
            out string computerID,
            out int majorVersion,
            out int minorVersion,
            out string errorMessage)
        {
            bool bSuccess = false;

            errorMessage = string.Empty;

            try
            {
                dbPathInDb = string.Empty;
                dbDecryptedPathInDb = string.Empty;
                activationKey = string.Empty;
                computerKey = string.Empty;
                computerID = string.Empty;
                majorVersion = -1;
                minorVersion = -1;

                // Both early exits use the same message text. The second also passes the path as a
                // format argument.
                if (StrUtils.IsNullOrBlank(dbPath))
                {
                    errorMessage = QlmLibraryMessages.kErrorCannotBeInGlobalMode;
                    return false;
                }

                if (!File.Exists(dbPath))
                {
                    errorMessage = string.Format(QlmLibraryMessages.kErrorCannotBeInGlobalMode, dbPath);
                    return false;
                }

                XmlDocument xmlDoc = GetDb();

                if (xmlDoc == null)
                {
                    errorMessage = string.Format(QlmLibraryMessages.kErrorCannotAccessDb, dbPath);
                    return false;
                }

                XmlNode node = xmlDoc.SelectSingleNode(StringDecoder.GetMessage(415220));
                if (node != null)
                {
                    try
                    {
                        dbDecryptedPathInDb = GetDefNodeAttribute(node, StringDecoder.GetMessage(415279));
                        dbPathInDb = GetDefNodeAttribute(node, StringDecoder.GetMessage(415309));
                        // The encrypted path is decrypted with the current dbPath as its key, so
                        // GetDbError can compare it to the current path. The plain copy read above
                        // is only used in messages.
                        if (!StrUtils.IsNullOrBlank(dbPathInDb))
                            dbPathInDb = DecrypDb(dbPathInDb, dbPath);

                        activationKey = GetDefNodeAttribute(node, StringDecoder.GetMessage(415323));
                        computerKey = GetDefNodeAttribute(node, StringDecoder.GetMessage(415422));
                        computerID = GetDefNodeAttribute(node, StringDecoder.GetMessage(415395));
                        // A missing or non-numeric version reads as -1.
                        majorVersion = GetDefNodeAttribute(node, StringDecoder.GetMessage(415351), -1);
                        minorVersion = GetDefNodeAttribute(node, StringDecoder.GetMessage(415382), -1);
                        bSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(QlmLibraryMessages.kErrorDbCouldNotBeAccessed, dbPath, ex.Message);
                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 60, "QlmFloatingLicenseMgr", errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(QlmLibraryMessages.kErrorDbInUse, dbPath, ex.Message);
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 5, "QlmFloatingLicenseMgr", errorMessage);
                throw;
            }

            return bSuccess;
        }

        /// <summary>
        /// Adds a node to the db unless it is already registered.
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private bool RegisterNode(string nodeName)
        {
            try
            {
                if (!File.Exists(dbPath + StringDecoder.GetMessage(415653)))
                    UpdateConfigurationFile();

                // The existence check is repeated inside the lock, so two processes registering
                // the same name cannot both add an element. An existing name counts as success.
                using (new FileLock(_strMutex, nodeName))
                {
                    int numLicensesInUse;
                    if (NodeExists(nodeName, false, out numLicensesInUse))
                        return true;

                    XmlDocument xmlDoc = GetDb();
                    XmlNode rootNode = xmlDoc.SelectSingleNode(StringDecoder.GetMessage(415679));
                    XmlElement nodeElem = xmlDoc.CreateElement(StringDecoder.GetMessage(415705));
                    rootNode.AppendChild(nodeElem);

                    XmlAttribute attr = xmlDoc.CreateAttribute(StringDecoder.GetMessage(415710));
                    attr.Value = nodeName;
                    nodeElem.Attributes.Append(attr);

                    attr = xmlDoc.CreateAttribute(StringDecoder.GetMessage(411422));
                    // This timestamp uses the current culture because no format provider is given,
                    // unlike the invariant date stored two attributes below.
                    attr.Value = DateTime.Now.ToString(StringDecoder.GetMessage(411437));
                    nodeElem.Attributes.Append(attr);

                    attr = xmlDoc.CreateAttribute(StringDecoder.GetMessage(411464));
                    attr.Value = EncrypDf(StringDecoder.GetMessage(411456));
                    nodeElem.Attributes.Append(attr);

                    attr = xmlDoc.CreateAttribute(StringDecoder.GetMessage(411483));
                    // DateTime.MinValue is stored as the initial encrypted date, which GetDateTime
                    // also uses as its default when an attribute is missing.
                    attr.Value = EncrypDf(DateTime.MinValue.ToString(StringDecoder.GetMessage(411437), CultureInfo.InvariantCulture));
                    nodeElem.Attributes.Append(attr);

                    attr = xmlDoc.CreateAttribute(StringDecoder.GetMessage(411500));
                    attr.Value = EncrypDf(StringDecoder.GetMessage(409643));
                    nodeElem.Attributes.Append(attr);

                    xmlDoc.Save(dbPath);
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 65, StringDecoder.GetMessage(413286), ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Deletes the first node element whose name attribute matches, ignoring case, and saves.
        /// Returns false when nothing matches. The trace message is emitted once for each element
        /// visited.
        /// </summary>
        private bool RemoveNode(string nodeName)
        {
            bool removed = false;

            try
            {
                using (new FileLock(_strMutex, nodeName))
                {
                    XmlDocument xmlDoc = GetDb();
                    XPathNodeIterator nodeIt = xmlDoc.CreateNavigator().Select(StringDecoder.GetMessage(413350));

                    while (nodeIt.MoveNext())
                    {
                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 205, StringDecoder.GetMessage(413549), string.Format(StringDecoder.GetMessage(422848), nodeName));

                        XPathNavigator node = nodeIt.Current;
                        if (string.Compare(node.GetAttribute(StringDecoder.GetMessage(424290), ""), nodeName, true) != 0)
                            continue;

                        QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 210, StringDecoder.GetMessage(413549), string.Format(StringDecoder.GetMessage(424401), nodeName));

                        // The navigator comes from an XmlDocument, so DeleteSelf edits the
                        // document itself and the save that follows persists the removal.
                        node.DeleteSelf();
                        xmlDoc.Save(dbPath);
                        removed = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 70, StringDecoder.GetMessage(413549), ex.Message);
                throw;
            }

            return removed;
        }

        /// <summary>
        /// Deletes each listed name once and saves only when something was removed. The caller's
        /// list is changed: matched names are taken out of it.
        /// </summary>
        private bool RemoveNodes(List<string> nodeNames)
        {
            bool removed = false;

            try
            {
                using (new FileLock(_strMutex, _nodeName))
                {
                    XmlDocument xmlDoc = GetDb();
                    XPathNavigator nav = xmlDoc.CreateNavigator();
                    XPathNodeIterator nodeIt = nav.Select(StringDecoder.GetMessage(420417));

                    while (nodeIt.MoveNext())
                    {
                        XPathNavigator node = nodeIt.Current;
                        string name = node.GetAttribute(StringDecoder.GetMessage(400807), "");
                        int index = 0;

                        foreach (string nodeName in nodeNames)
                        {
                            if (string.Compare(name, nodeName, true) == 0)
                            {
                                node.DeleteSelf();
                                // Deleting a node invalidates the iterator, so the selection
                                // restarts from the top. Example: with names A and B and elements
                                // A, C, B, A is deleted and the scan restarts with only B left; C
                                // is skipped and B is deleted.
                                nodeIt = nav.Select(StringDecoder.GetMessage(420417));
                                removed = true;
                                nodeNames.RemoveAt(index);
                                break;
                            }
                            index++;
                        }
                    }

                    if (removed)
                        xmlDoc.Save(dbPath);
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 75, StringDecoder.GetMessage(400840), ex.Message);
                throw;
            }

            return removed;
        }

        /// <summary>
        /// Retries only when a read throws; a clean "not found" returns at once. After MAX_RETRIES
        /// failures it returns false, so an unreadable file looks the same as an absent node.
        /// </summary>
        private bool NodeExists(string nodeName, bool isOffline, out int numLicensesInUse)
        {
            NodeInfo nodeInfoObj;

            numLicensesInUse = 0;

            for (int tryCount = 0; tryCount < MAX_RETRIES; tryCount++)
            {
                try
                {
                    return GetNodeInfoInternal(nodeName, isOffline, out nodeInfoObj, out numLicensesInUse);
                }
                catch
                {
                    Thread.Sleep(RETRY_DELAY);
                }
            }

            return false;
        }

        /// <summary>
        /// Same retry rule as NodeExists, but it also returns the node's details, and a trace
        /// message is emitted for every attempt.
        /// </summary>
        private bool GetNodeInfo(string nodeName, bool isOffline, out NodeInfo nodeInfoObj, out int numLicensesInUse)
        {
            numLicensesInUse = 0;
            nodeInfoObj = null;

            for (int tryCount = 0; tryCount < MAX_RETRIES; tryCount++)
            {
                try
                {
                    QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(4, 115, StringDecoder.GetMessage(394628), string.Format(StringDecoder.GetMessage(394699), _nodeName));
                    return GetNodeInfoInternal(nodeName, isOffline, out nodeInfoObj, out numLicensesInUse);
                }
                catch
                {
                    Thread.Sleep(RETRY_DELAY);
                }
            }

            return false;
        }

        /// <summary>
        /// Removes expired seats and returns how many were removed, or -1 when none were. The prior
        /// mutex state is noted, and the finally block passes it back to AcquireMutex once the scan
        /// ends, even after an exception.
        /// </summary>
        private int CleanExpired()
        {
            int numRemoved = -1;
            bool acquired = IsMutexAcquired();
            AcquireMutex(false);
            try
            {
                // Reads a snapshot from disk. The removal itself goes through RemoveNodes, which
                // takes the file lock.
                XPathNavigator nav = new XPathDocument(dbPath).CreateNavigator();
                List<string> list = new List<string>();
                XPathNodeIterator nodeIt = nav.Select(StringDecoder.GetMessage(394842));
                while (nodeIt.MoveNext())
                {
                    XPathNavigator node = nodeIt.Current;
                    bool isActive = GetBool(node, StringDecoder.GetMessage(394974), false, true);
                    string name = node.GetAttribute(StringDecoder.GetMessage(394981), "");
                    bool isExpired = false;

                    // The date check runs only when a grace period is configured. Example: a grace
                    // of 7 days and a stored date 10 days old gives 10 > 7, so the node is
                    // removed.
                    if (GetGraceDays() != -1)
                    {
                        string expir = node.GetAttribute(StringDecoder.GetMessage(394966), "");
                        if (!StrUtils.IsNullOrBlank(expir))
                        {
                            try
                            {
                                DateTime dt;
                                try
                                {
                                    dt = DateTime.ParseExact(expir, StringDecoder.GetMessage(395011), CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    // Falls back to a second format parsed with the current
                                    // culture. A date neither format parses marks the node as
                                    // expired.
                                    dt = DateTime.ParseExact(expir, StringDecoder.GetMessage(395119), null);
                                }
                                TimeSpan ts = DateTime.Now - dt;
                                if (ts.TotalDays > GetGraceDays())
                                {
                                    list.Add(name);
                                    isExpired = true;
                                }
                            }
                            catch
                            {
                                list.Add(name);
                                isExpired = true;
                            }
                        }
                    }

                    // A node marked active expires once its elapsed time reaches the timeout.
                    // Example: a timeout of 300 seconds and a begin time 10 minutes ago gives 600
                    // >= 300, so it is removed. A missing timeout reads as -1, so any active node
                    // without one is removed.
                    if (!isExpired && isActive)
                    {
                        DateTime beginTran = GetDateTime(node, StringDecoder.GetMessage(396998), DateTime.MinValue, true);
                        int timeout = GetInt(node, StringDecoder.GetMessage(397048), -1, true);
                        TimeSpan span = DateTime.Now - beginTran;
                        if (span.TotalSeconds >= timeout)
                        {
                            list.Add(name);
                            isExpired = true;
                        }
                    }
                }

                if (list.Count > 0)
                {
                    numRemoved = list.Count;
                    RemoveNodes(list);
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 80, StringDecoder.GetMessage(406933), ex.Message);
                throw;
            }
            finally
            {
                AcquireMutex(acquired);
            }

            return numRemoved;
        }

        /// <summary>
        /// Counts node elements while looking for nodeName, ignoring case. With isOffline false the
        /// scan stops at the match, so the count then covers only elements up to it. When no match
        /// is found, or isOffline is true, the count covers all elements.
        /// </summary>
        private bool GetNodeInfoInternal(string nodeName, bool isOffline, out NodeInfo nodeInfoObj, out int numLicensesInUse)
        {
            bool foundNode = false;

            numLicensesInUse = 0;
            nodeInfoObj = null;

            try
            {
                XPathNodeIterator nodeIt = new XPathDocument(dbPath).CreateNavigator().Select(StringDecoder.GetMessage(407842));
                while (nodeIt.MoveNext())
                {
                    numLicensesInUse++;
                    if (!foundNode)
                    {
                        XPathNavigator node = nodeIt.Current;
                        string name = node.GetAttribute(StringDecoder.GetMessage(407879), "");
                        if (string.Compare(name, nodeName, true) == 0)
                        {
                            foundNode = true;

                            nodeInfoObj = new NodeInfo();
                            nodeInfoObj.NodeName = name;
                            // The offline fields are stored encrypted and decrypted here.
                            // Unreadable values fall back to false, DateTime.MinValue and -1.
                            nodeInfoObj.IsOffline = GetBool(node, StringDecoder.GetMessage(408004), false, true);
                            nodeInfoObj.OfflinePeriodStartDate = GetDateTime(node, StringDecoder.GetMessage(407998), DateTime.MinValue, true);
                            nodeInfoObj.OfflineDurationInDays = GetInt(node, StringDecoder.GetMessage(407982), -1, true);
                            // The user data attribute is read without decryption and converted by
                            // GetUserData1FromString, the reverse of the conversion done when it
                            // is written.
                            string userData1 = GetString(node, StringDecoder.GetMessage(408063), "", false);
                            nodeInfoObj.UserData1 = GetUserData1FromString(userData1);

                            if (!isOffline)
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 85, StringDecoder.GetMessage(408073), ex.Message);
                // Rethrown after logging so that the retry wrappers can try again.
                throw;
            }

            return foundNode;
        }

        /// <summary>
        /// Returns an empty string when every attempt throws, which GetNumberOfRegisteredNodes
        /// counts as 0.
        /// </summary>
        private string GetRegisteredNodes()
        {
            for (int tryCount = 0; tryCount < MAX_RETRIES; tryCount++)
            {
                try
                {
                    return GetRegisteredNodesInternal();
                }
                catch
                {
                    Thread.Sleep(RETRY_DELAY);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Counts the selected elements. A read failure is logged and gives 0, the same as an empty
        /// pool.
        /// </summary>
        private int GetNumActiveLicenses()
        {
            try
            {
                return new XPathDocument(dbPath).CreateNavigator().Select(StringDecoder.GetMessage(408120)).Count;
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 90, StringDecoder.GetMessage(408144), ex.Message);
            }

            return 0;
        }

        /// <summary>
        /// Builds one formatted entry per element from two attributes, read as stored without
        /// decryption. A read failure is logged and rethrown to the retry wrapper.
        /// </summary>
        private string GetRegisteredNodesInternal()
        {
            string nodes = string.Empty;

            try
            {
                XPathNodeIterator nodeIt = new XPathDocument(dbPath).CreateNavigator().Select(StringDecoder.GetMessage(408187));
                while (nodeIt.MoveNext())
                {
                    XPathNavigator node = nodeIt.Current;
                    string name = node.GetAttribute(StringDecoder.GetMessage(403264), "");
                    string value = node.GetAttribute(StringDecoder.GetMessage(403269), "");
                    nodes = nodes + string.Format(StringDecoder.GetMessage(403284), name, value);
                }
            }
            catch (Exception ex)
            {
                QlmFloatingLicenseMessageHandler.TheQlmFloatingLicenseMessageHandler.ProcessMessage(1, 90, StringDecoder.GetMessage(403309), ex.Message);
                throw;
            }

            return nodes;
        }

        /// <summary>
        /// Overwrites dbPath with the navigator's subtree, indented. No lock is taken here, so
        /// callers must hold it.
        /// </summary>
        private void SaveDb(XPathNavigator nav)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;

            using (XmlWriter writer = XmlWriter.Create(dbPath, settings))
            {
                nav.WriteSubtree(writer);
                writer.Flush();
            }
        }

        /// <summary>
        /// Returns an empty string when the attribute is missing. Any exception, for instance from
        /// a node without an attribute collection, is swallowed and also gives an empty string.
        /// </summary>
        private string GetDefNodeAttribute(XmlNode node, string name)
        {
            string value = string.Empty;

            try
            {
                XmlAttribute attr = node.Attributes[name];
                if (attr != null)
                    value = attr.Value;
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// Example: a value of "12" gives 12, while a missing attribute or a value of "x" gives
        /// defaultValue.
        /// </summary>
        private int GetDefNodeAttribute(XmlNode node, string name, int defaultValue)
        {
            int value = defaultValue;

            try
            {
                XmlAttribute attr = node.Attributes[name];
                if (attr != null)
                    value = int.Parse(attr.Value);
            }
            catch
            {
            }

            return value;
        }

        /// <summary>
        /// The value is decrypted only when asked and only when IsQlmLicense64 is 0. A blank,
        /// undecryptable or unparsable value gives defaultValue. bool.Parse ignores letter case.
        /// </summary>
        private bool GetBool(XPathNavigator node, string name, bool defaultValue, bool decrypt)
        {
            bool value = defaultValue;
            string s = node.GetAttribute(name, "");

            if (!StrUtils.IsNullOrBlank(s))
            {
                try
                {
                    if (decrypt && licenseValidator.License.IsQlmLicense64 == 0)
                        s = DecrypDf(s);

                    value = bool.Parse(s);
                }
                catch
                {
                }
            }

            return value;
        }

        /// <summary>
        /// The value must match one exact format, parsed with the invariant culture. Anything else,
        /// including a decryption failure, gives defaultValue.
        /// </summary>
        private DateTime GetDateTime(XPathNavigator node, string name, DateTime defaultValue, bool decrypt)
        {
            DateTime value = defaultValue;
            string s = node.GetAttribute(name, "");

            if (!StrUtils.IsNullOrBlank(s))
            {
                try
                {
                    if (decrypt && licenseValidator.License.IsQlmLicense64 == 0)
                        s = DecrypDf(s);

                    value = DateTime.ParseExact(s, StringDecoder.GetMessage(403315), CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }

            return value;
        }

        /// <summary>
        /// Same rules as GetBool, with int.Parse. CleanExpired relies on the default of -1 for a
        /// missing timeout.
        /// </summary>
        private int GetInt(XPathNavigator node, string name, int defaultValue, bool decrypt)
        {
            int value = defaultValue;
            string s = node.GetAttribute(name, "");

            if (!StrUtils.IsNullOrBlank(s))
            {
                try
                {
                    if (decrypt && licenseValidator.License.IsQlmLicense64 == 0)
                        s = DecrypDf(s);

                    value = int.Parse(s);
                }
                catch
                {
                }
            }

            return value;
        }

        /// <summary>
        /// Returns the attribute as stored when it is blank, and a missing attribute reads as an
        /// empty string. A failed decryption also leaves the raw stored text.
        /// </summary>
        private string GetString(XPathNavigator node, string name, string defaultValue, bool decrypt)
        {
            string value = node.GetAttribute(name, "");

            if (!StrUtils.IsNullOrBlank(value))
            {
                try
                {
                    if (decrypt && licenseValidator.License.IsQlmLicense64 == 0)
                        value = DecrypDf(value);
                }
                catch
                {
                }
            }

            return value;
        }

        /// <summary>
        /// An attribute name and the value written to it by the UpdateXMLElement overloads and
        /// UpdateXMLElementInTransaction.
        /// </summary>
        internal class NameValuePair
        {
            public string Name;
            public string Value;

            public NameValuePair(string name, string value)
            {
                Name = name;
                Value = value;
            }
        }
    }
}
