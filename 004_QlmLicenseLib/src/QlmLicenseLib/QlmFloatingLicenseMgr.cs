/*
 * Manages a floating license whose shared state lives in one XML file. The file holds a
 * QlmLicenseServer element with the registration attributes and one LicenseNodeSetting child per
 * node that has taken a seat. A constructor or InitializeDb points the manager at the file by
 * recording dbPath and a sibling lock folder; activation, release, offline mode and user-data
 * calls then read or rewrite that file. Writes take a LockFile on the lock folder, reload the
 * document through LoadDatabaseDocument with retries, change attributes and save, while node
 * lookups open the file directly with XPathDocument. A ".backup" copy whose QlmLicenseServer
 * element is emptied is used to rebuild the file if it disappears, and the validator lv supplies
 * the license object and its settings to every step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Threading;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml.XPath;
using System.Globalization;
using System.Xml.Schema;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposes the manager to COM callers under a fixed ProgId and class id, and ToolboxItem(false)
    /// keeps it out of designer toolboxes. COM clients bind by the Guid, so changing it breaks
    /// existing registrations.
    /// </summary>
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        /// <summary>
        /// Source tag passed to QlmLicense.LogEvent by IsOffline, so its entries can be filtered
        /// from those of the other methods, which pass their own method names.
        /// </summary>
        private const string LOGSECTION = "QlmFloatingLicenseMgr";
        /// <summary>
        /// Folder named "loxdbl2" beside the database file, assigned by InitializeDb. Every
        /// LockFile in this class is created on it, and it is empty until InitializeDb has run.
        /// </summary>
        private string lockFolder = string.Empty;
        private SecureString securePassword = new SecureString();

        /// <summary>
        /// Uses the machine name as the node name and a fresh QlmLicense. The validator accepts
        /// licenses for older versions than GetMajorVersion/GetMinorVersion. No database path is
        /// set, so InitializeDb must be called before any activation or data call.
        /// </summary>
        public QlmFloatingLicenseMgr()
        {
            _nodeName = Environment.MachineName;
            lv = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            computerName = Environment.MachineName;
            SetDefaultLicense();
        }

        /// <summary>
        /// Same as the default constructor, but the given node name becomes the key under which
        /// this manager's LicenseNodeSetting entry, offline flags and user data are written.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName)
        {
            _nodeName = nodeName;
            lv = new QlmFloatingLicenseValidator(new QlmLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            computerName = Environment.MachineName;
            SetDefaultLicense();
        }

        /// <summary>
        /// Takes a caller-built license object instead of a fresh one; the validator keeps the same
        /// version handling as the other constructors.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;
            lv = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            computerName = Environment.MachineName;
            SetDefaultLicense();
        }

        /// <summary>
        /// The settings path is expanded first, so a path such as %ProgramData%\App\settings.xml
        /// works. computerName is not set directly here; SetDefaultLicense assigns it.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense ql = new QlmLicense(true);
            ql.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            lv = new QlmFloatingLicenseValidator(ql, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            SetDefaultLicense();
        }

        /// <summary>
        /// Opens the database with registerDb false, so nothing is written to the file. The success
        /// flag and error text are discarded, so a missing or invalid file still leaves a
        /// constructed object; the failure only shows in the event log and in later calls.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
        {
            _nodeName = nodeName;
            QlmLicense ql = new QlmLicense(true);
            ql.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));
            lv = new QlmFloatingLicenseValidator(ql, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            bool b;
            string s;
            InitializeDb(dbPath, dbPassword, false, out b, out s);
            SetDefaultLicense();
        }

        /// <summary>
        /// Same as the settings-file variant, except that the caller supplies the license object;
        /// database problems again surface only through the log and later calls.
        /// </summary>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
        {
            _nodeName = nodeName;
            lv = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion, GetMajorVersion(), GetMinorVersion());
            bool b;
            string s;
            InitializeDb(dbPath, dbPassword, false, out b, out s);
            SetDefaultLicense();
        }

        /// <summary>
        /// Swaps the license inside the existing validator, so versions set by InitializeDb stay in
        /// place. The cast requires a QlmLicense instance; any other IQlmLicense implementation
        /// raises InvalidCastException.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                lv.QlmLicense = (QlmLicense)value;
            }
        }

        /// <summary>
        /// Replaces the whole validator through its single-argument constructor. Unlike the
        /// constructors, it does not pass AllowOlderVersion or the base version numbers, and any
        /// versions that InitializeDb pushed into the previous validator are dropped.
        /// </summary>
        public override string SettingsFile
        {
            set
            {
                QlmLicense ql = new QlmLicense(true);
                ql.LoadSettings(Environment.ExpandEnvironmentVariables(value));
                lv = new QlmFloatingLicenseValidator(ql);
            }
        }

        /// <summary>
        /// Backs the same field as GetFloatingNodeName/SetFloatingNodeName. Changing it redirects
        /// later offline and user-data writes to another LicenseNodeSetting entry.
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
        /// The only storage this class implements is the XML file, so the type is fixed.
        /// </summary>
        public override FloatingDbType DbType
        {
            get { return FloatingDbType.DbXml; }
        }

        /// <summary>
        /// Reads the ActivationKey attribute of QlmLicenseServer/MainSettings fresh from the file.
        /// Returns empty when the read fails or the element is absent; load exceptions from
        /// GetDbData still propagate.
        /// </summary>
        public override string GetActivationKey()
        {
            string dp;
            string da;
            string ak;
            string sk;
            string cid;
            string err;
            if (GetDbData(out dp, out da, out ak, out sk, out cid, out err))
            {
                return ak;
            }
            return string.Empty;
        }

        /// <summary>
        /// Binds the manager to a database file and loads its registration into the instance
        /// fields. Each failure is turned into an exception, caught at the end, logged and reported
        /// through errrorMessage, so the method returns false rather than throwing.
        /// </summary>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errrorMessage)
        {
            bool r = false;

            errrorMessage = string.Empty;
            licenseRegistered = false;

            try
            {
                // dbPath and lockFolder are assigned before any check, so they keep the new values
                // even when validation fails below. For example, a file in C:\Lic gives the lock
                // folder C:\Lic\loxdbl2.
                string expandedPath = Environment.ExpandEnvironmentVariables(dbPath);
                this.dbPath = expandedPath;
                lockFolder = Path.Combine(Path.GetDirectoryName(expandedPath), "loxdbl2");

                // The checks run in a fixed order (exists, not read-only, extension), and the
                // first one that fails decides the message.
                if (!File.Exists(expandedPath))
                {
                    throw new Exception(string.Format(Resources.Res_FileDoesNotExist, expandedPath));
                }

                else if ((File.GetAttributes(expandedPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    throw new Exception(string.Format(Resources.Res_Floating_FileIsNotWritable, expandedPath));
                }

                else if (!IsDbFileValid(dbPath))
                {
                    throw new Exception(string.Format(Resources.Res_Floating_FileIsNotRightType, expandedPath));
                }

                string cp;
                string dp;
                string ak;
                string sk;
                string cid;
                int mj;
                int mn;
                string err;
                // Fails when the MainSettings element cannot be read. GetDbDataEx1 also returns
                // false, with empty outputs, when that element is absent.
                if (!GetDbDataEx1(out cp, out dp, out ak, out sk, out cid, out mj, out mn, out err))
                {
                    throw new Exception(string.Format(Resources.Res_Floating_FailedToConnectToDB, dbPath, DbProvider));
                }

                // A non-empty activation key is the only test for a registered license; the
                // computer key and ID are not checked here.
                licenseRegistered = !string.IsNullOrEmpty(ak);

                // Copies the stored registration into the fields that ValidateLicense and
                // EnsureDbStatus use. The stored versions also go into the validator, so later
                // validation compares against the versions recorded in the file rather than the
                // base defaults.
                if (licenseRegistered)
                {
                    this.activationKey = ak;
                    this.computerKey = sk;
                    this.majorVersion = mj;
                    this.minorVersion = mn;
                    this.computerID = cid;

                    lv.MajorVersion = this.majorVersion;
                    lv.MinorVersion = this.minorVersion;
                }

                // Writes an encrypted EncryptionKey and a plain Location to CustomerSettings. Both
                // use the dbPath parameter as passed, before environment expansion, not the
                // expanded field.
                if (registerDb)
                {
                    List<XmlDataValue> l = new List<XmlDataValue>(2);
                    l.Add(new XmlDataValue("CustomerSettings", "EncryptionKey", EncryptDbPath(dbPath)));
                    l.Add(new XmlDataValue("CustomerSettings", "Location", dbPath));
                    r = CreateXmlMappedNode(_nodeName, l);
                }
                else
                {
                    r = true;
                }

                // The location is stored through the base only after the optional write succeeded,
                // or when no write was requested.
                if (r)
                {
                    StoreFloatingLicenseLocation();
                }
            }
            catch (Exception ex)
            {
                // Every failure above ends here, so callers must inspect the return value and
                // errrorMessage; the exception never leaves this method.
                errrorMessage = ex.Message;
                QlmLicense.LogEvent(QlmLogType.Error, 10, Resources.Res_Floating_CreateDB, ex.Message);
            }

            return r;
        }

        /// <summary>
        /// Stores the keys and the license object's current major/minor versions as attributes of
        /// CustomerSettings, then refreshes the backup copy.
        /// </summary>
        public override bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            bool r = true;
            List<AttValuePair> atts = new List<AttValuePair>(3);
            atts.Add(new AttValuePair("ActivationKey", activationKey));
            atts.Add(new AttValuePair("ComputerKey", computerKey));
            atts.Add(new AttValuePair("ComputerID", computerID));
            atts.Add(new AttValuePair("MajorVersion", QlmLicenseObject.MajorVersion.ToString()));
            atts.Add(new AttValuePair("MinorVersion", QlmLicenseObject.MinorVersion.ToString()));

            // The AddAttributesToNode helpers either return true or rethrow, so r is true whenever
            // this method returns normally; failures reach the caller as exceptions.
            r &= AddAttributesToNode(_nodeName, "CustomerSettings", atts);

            // Called after the write so that the backup copy reflects the updated registration.
            TerminateAutomaticDbRegistration();

            return r;
        }

        /// <summary>
        /// Blanks every registration attribute, plus NOL and both user-data attributes, on
        /// CustomerSettings instead of deleting them, then refreshes the backup. As with
        /// registration, failures surface as exceptions.
        /// </summary>
        public override bool UnregisterLicense()
        {
            bool r = true;
            List<AttValuePair> atts = new List<AttValuePair>(3);
            atts.Add(new AttValuePair("ActivationKey", string.Empty));
            atts.Add(new AttValuePair("ComputerKey", string.Empty));
            atts.Add(new AttValuePair("ComputerID", string.Empty));
            atts.Add(new AttValuePair("MajorVersion", string.Empty));
            atts.Add(new AttValuePair("MinorVersion", string.Empty));
            atts.Add(new AttValuePair("NOL", string.Empty));
            atts.Add(new AttValuePair("UserData", string.Empty));
            atts.Add(new AttValuePair("UserData1", string.Empty));

            r &= AddAttributesToNode(_nodeName, "CustomerSettings", atts);

            TerminateAutomaticDbRegistration();

            return r;
        }

        /// <summary>
        /// Makes a fresh copy of the database at dbPath + ".backup" and clears the copy's
        /// QlmLicenseServer element. CreateNewDatabase restores from this copy, so a rebuilt file
        /// keeps the other content but starts with no seat entries.
        /// </summary>
        private void TerminateAutomaticDbRegistration()
        {
            string antibackup = dbPath + ".backup";

            // The old copy is removed first because File.Copy below does not overwrite. If the
            // delete fails, the copy throws too, and both failures are only logged.
            if (File.Exists(antibackup))
            {
                try
                {
                    File.Delete(antibackup);
                }
                catch (Exception ex)
                {
                    QlmLicense.LogEvent(QlmLogType.Error, 15, "Failed to save database file", ex.Message);
                }
            }

            try
            {
                File.Copy(dbPath, antibackup);
                XmlDocument doc = LoadXml(antibackup);
                XmlNode node = doc.SelectSingleNode("/XmlData/QlmLicenseServer");

                if (null != node)
                {
                    // RemoveAll drops the element's attributes and all children, including every
                    // LicenseNodeSetting, while the element itself stays so later appends find it.
                    node.RemoveAll();
                    doc.Save(antibackup);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 20, "Failed to save database file", ex.Message);
            }
        }

        /// <summary>
        /// Grants a seat to nodeName. The database must first pass EnsureDbStatus and the license
        /// must pass ValidateLicense; only then is the entry looked up, with the full entry count
        /// requested for the seat check.
        /// </summary>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            QlmActivationStatus status = QlmActivationStatus.Undefined;

            message = string.Empty;
            status = EnsureDbStatus(out message);

            if (status != QlmActivationStatus.DbValid)
            {
                return status;
            }

            int n;
            int maxNumLicenses;

            if (!ValidateLicense(out maxNumLicenses, out n, out message))
            {
                return QlmActivationStatus.InvalidLicense;
            }

            NodeInfo ni;
            int currentRegisteredLicenses;

            // An existing entry counts as a success without a new seat. If that entry is offline
            // and its offline period has run out, offline mode is cleared; the reset is written
            // for this manager's own _nodeName, not for the nodeName argument.
            if (GetNodeInfo(nodeName, true, out ni, out currentRegisteredLicenses))
            {
                status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Resources.Res_Floating_LicenseAlreadyActivated, nodeName);

                int offlineDuration;
                string offlineMessage;

                if (ni.Offline)
                {
                    if (HasOfflineExpired(ni.OfflineStartDate, ni.OfflineDuration, out offlineDuration, out offlineMessage))
                    {
                        string s;
                        SetOfflineModeEx(false, -1, out s);
                    }
                }
            }
            else
            {
                // Expired entries are purged only when the file already holds at least as many
                // entries as the license allows.
                int numRemoved = 0;

                if (currentRegisteredLicenses >= maxNumLicenses)
                {
                    numRemoved = RemoveDeactivatedLicenses();
                }

                // RemoveDeactivatedLicenses returns -1 when it removes nothing, so the subtraction
                // adds one; since the count was already at or above the limit, the request is
                // still refused. For example, with a limit of 5 and 5 entries: nothing purged
                // gives 5 - (-1) = 6 >= 5, which is refused, while 2 purged gives 3 < 5, and a
                // seat is created.
                if (currentRegisteredLicenses - numRemoved >= maxNumLicenses)
                {
                    // The message reports the count read before the purge.
                    message = string.Format(Resources.Res_Floating_NoMoreLicenses, currentRegisteredLicenses);
                    status = QlmActivationStatus.NoMoreLicenses;
                }
                else if (CreateNodeInfo(nodeName))
                {
                    message = string.Format(Resources.Res_Floating_LicenseActivated, nodeName);
                    status = QlmActivationStatus.Activated;
                }
                else
                {
                    // CreateNodeInfo throws instead of returning false on errors, so those errors
                    // reach the caller as exceptions rather than as this status.
                    status = QlmActivationStatus.FailedToActivate;
                }
            }

            return status;
        }

        /// <summary>
        /// Frees the seat held by nodeName. The offline test is made for this manager's own
        /// _nodeName, and while that node is still inside its offline period nothing is released.
        /// </summary>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            bool r = false;
            message = string.Empty;

            try
            {
                bool offline;
                string osd;

                if (IsOffline(out offline, out osd))
                {
                    message = Resources.Res_Floating_DidNotReleaseBecauseOffline;
                    return false;
                }

                // False here means that no LicenseNodeSetting entry carried that name, compared
                // without regard to case.
                if (RemoveNodeInfo(nodeName))
                {
                    message = string.Format(Resources.Res_Floating_LicenseReleased, nodeName);
                    r = true;
                }
                else
                {
                    message = string.Format(Resources.Res_Floating_FailedToReleaseLicense, nodeName);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are folded into the message, so this method reports failure only
                // through its return value.
                message = string.Format(Resources.Res_Floating_FailedToReleaseLicense, nodeName) + ex.Message ;
            }

            return r;
        }

        /// <summary>
        /// Reports whether nodeName holds a seat without changing the file. status starts as
        /// NotActivated, so EnsureDbStatus always runs and refreshes the key fields from the file.
        /// </summary>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            QlmActivationStatus status = QlmActivationStatus.NotActivated;
            message = string.Empty;

            if (status != QlmActivationStatus.DbValid)
            {
                message = string.Empty;
                status = EnsureDbStatus(out message);
            }

            if (status != QlmActivationStatus.DbValid)
            {
                return status;
            }

            int numRegisteredNodes;

            // getCount false stops the scan at the first match. A lookup that keeps failing
            // through every retry also returns false and is reported as NotActivated.
            if (GetNodeInfo(nodeName, false, out numRegisteredNodes))
            {
                status = QlmActivationStatus.AlreadyActivated;
                message = string.Format(Resources.Res_Floating_LicenseAlreadyActivated, nodeName);
            }
            else
            {
                status = QlmActivationStatus.NotActivated;
                message = string.Format(Resources.Res_Floating_LicenseNotActivated, nodeName);
            }

            return status;
        }

        /// <summary>
        /// Counts the ";name=timestamp" segments built by GetNodeRegistrationInfo1. For example,
        /// ";A=t1;B=t2" splits into two entries; an empty file, or reads that fail through every
        /// retry, give an empty string and therefore 0.
        /// </summary>
        public override int GetNumberOfRegisteredNodes()
        {
            string sb = GetNodeRegistrationInfo();

            if (sb != null)
            {
                char[] ch = new char[] { ';' };
                
                string[] sbs = sb.Split(ch, StringSplitOptions.RemoveEmptyEntries);
                if (sbs != null)
                {
                    return sbs.Length;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the raw XML of the first CustomerSettings element at any depth.
        /// LoadDatabaseDocument may create or restore the file when it is missing before this read.
        /// </summary>
        public override string GetActivatedLicenses(out string message)
        {
            message = string.Empty;

            try
            {
                XmlDocument doc = LoadDatabaseDocument();

                if (null != doc)
                {
                    XmlNode commandNode = doc.SelectSingleNode(@"//CustomerSettings");

                    if (null == commandNode)
                    {
                        return string.Empty;
                    }

                    return commandNode.OuterXml;
                }
                else
                {
                    message = string.Format(Resources.Res_Floating_DbPath_NotFound, dbPath);
                }
            }
            catch (Exception ex)
            {
                message = ex.Message;
                QlmLicense.LogEvent(QlmLogType.Error, 210, "Qlm.GetActivatedLicenses", string.Format("GetActivatedLicenses: {0}", ex.Message));
            }

            return string.Empty;
        }

        /// <summary>
        /// Only the extension is compared, without regard to case; the file's content is not
        /// inspected.
        /// </summary>
        public override bool IsDbFileValid(string dbFile)
        {
            string extp = Path.GetExtension(dbFile);

            if (string.Compare(extp, QlmLicense.QlmLicenseDatabaseExtension, true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether this manager's node is still inside an offline period. The node's own
        /// entry is checked first; the base check is used only when no entry can be read.
        /// wasOffline is set only on that base path, and any exception yields false.
        /// </summary>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            bool r = false;

            wasOffline = false;
            errorMessage = string.Empty;

            try
            {
                QlmLicense.LogEvent(QlmLogType.Information, 100, LOGSECTION, string.Format("IsOffline: Checking node info for node {0}", _nodeName));

                NodeInfo ni;
                int numRegisteredNodes;

                if (GetNodeInfo(_nodeName, false, out ni, out numRegisteredNodes))
                {
                    QlmLicense.LogEvent(QlmLogType.Information, 120, LOGSECTION, string.Format("IsOffline: Retrieved node info for node {0}, numRegisteredNodes {1}", _nodeName, numRegisteredNodes));

                    if (ni.Offline)
                    {
                        int remainingDays;

                        // r is true only while the period has not run out. An expired period falls
                        // through and resets the node to online, so the next call reports it as
                        // not offline.
                        r = !HasOfflineExpired(ni.OfflineStartDate, ni.OfflineDuration, out remainingDays, out errorMessage);
                        QlmLicense.LogEvent(QlmLogType.Information, 125, LOGSECTION, string.Format("IsOffline: node {0} is offline, checked if offline period has expired, remainingDays {1}", _nodeName, remainingDays));

                        if (!r)
                        {
                            string s;
                            SetOfflineModeEx(false, -1, out s);
                        }
                    }
                    else
                    {
                        QlmLicense.LogEvent(QlmLogType.Information, 130, LOGSECTION, string.Format("IsOffline: node {0} is not offline", _nodeName));
                    }
                }
                else
                {
                    QlmLicense.LogEvent(QlmLogType.Information, 135, LOGSECTION, string.Format("IsOffline: Can't retrieve info for node {0}", _nodeName));

                    // Without a LicenseNodeSetting entry, the offline state the base class keeps
                    // decides the answer.
                    if (base.IsOffline(out wasOffline, out errorMessage))
                    {
                        QlmLicense.LogEvent(QlmLogType.Information, 140, LOGSECTION, string.Format("IsOffline: base.IsOffline for node {0} is offline", _nodeName));
                        r = true;
                    }
                    else
                    {
                        QlmLicense.LogEvent(QlmLogType.Error, 145, LOGSECTION, string.Format("IsOffline: node {0} is not offline", _nodeName));
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 150, LOGSECTION, string.Format("IsOffline: node {0} exception: {1}", _nodeName, ex.Message));
            }

            return r;
        }

        /// <summary>
        /// Requests the longest offline period the license allows; SetOfflineModeEx clamps it
        /// anyway.
        /// </summary>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            return SetOfflineModeEx(offline, lv.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
        }

        /// <summary>
        /// Records this node's offline state, both in the base class and as encrypted attributes on
        /// its LicenseNodeSetting entry. The file is written only after the base call succeeds, and
        /// if the node has no entry the helper finds nothing and saves nothing.
        /// </summary>
        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool r = false;

            errorMessage = string.Empty;

            try
            {
                //floating license cannot be available offline for more than set in the license object
                if (offlineDuration > lv.QlmLicense.FloatingLicenseMaxOfflineDuration)
                {
                    // For example, a request for 100 with a maximum of 72 stores 72. A reset
                    // passes -1, which is below any non-negative maximum and so is kept.
                    offlineDuration = lv.QlmLicense.FloatingLicenseMaxOfflineDuration;
                }

                if (base.SetOfflineModeEx(offline, offlineDuration, out errorMessage))
                {
                    List<AttValuePair> l = new List<AttValuePair>(3);
                    l.Add(new AttValuePair("Offline", EncryptAttributeValue(offline.ToString())));
                    // The start date is stamped with UTC now even when going online.
                    // ParseDateTimeAttribute reads it back with the same format string, so the two
                    // must change together.
                    l.Add(new AttValuePair("OfflineStartDate", EncryptAttributeValue(DateTime.UtcNow.ToString(@"yyyy-M-d\\THH:mm:ss.fff\\Z", CultureInfo.InvariantCulture.DateTimeFormat))));
                    l.Add(new AttValuePair("OfflineDuration", EncryptAttributeValue(offlineDuration.ToString())));
                    r = AddAttributesToNode(_nodeName, l);
                }
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }

            return r;
        }

        /// <summary>
        /// Reads the license-wide UserData1 from the first CustomerSettings element and decrypts it
        /// with the base DecryptString. A missing attribute still returns true, with whatever
        /// DecryptString yields for an empty string; load failures are logged and rethrown.
        /// </summary>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            bool r = false;

            userData1 = string.Empty;
            errorMessage = string.Empty;

            try
            {
                XmlDocument doc = LoadDatabaseDocument();
                if (null == doc)
                {
                    // LoadDatabaseDocument returns null only when it could neither load nor
                    // rebuild the file, which this reports as not writable.
                    errorMessage = string.Format(Resources.Res_Floating_FileIsNotWritable, dbPath);
                    return false;
                }

                XmlNode commandNode = doc.SelectSingleNode(@"//CustomerSettings");
                if (commandNode != null)
                {
                    try
                    {
                        string s = GetAttributeValue(commandNode, "UserData1");
                        r = true;
                        userData1 = DecryptString(s);
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(Resources.Res_Floating_ErrorReadingXml, dbPath, ex.Message);
                        QlmLicense.LogEvent(QlmLogType.Error, 60, "QlmFloatingLicenseMgr.GetUserData1", errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Resources.Res_Floating_ErrorLoadingXml, dbPath, ex.Message);
                QlmLicense.LogEvent(QlmLogType.Error, 5, "QlmFloatingLicenseMgr.GetUserData1", errorMessage);
                throw;
            }

            return r;
        }

        /// <summary>
        /// Encrypts the value before storing it on CustomerSettings; helper exceptions are turned
        /// into false plus a message.
        /// </summary>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            List<AttValuePair> atts = default(List<AttValuePair>);
            bool r = false;
            errorMsg = string.Empty;
            
            try
            {
                userData1 = EncryptString(userData1);
                atts = new List<AttValuePair>(1);
                atts.Add(new AttValuePair("UserData1", userData1));

                r = AddAttributesToNode(_nodeName, "CustomerSettings", atts);
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                r = false;
            }

            return r;
        }

        /// <summary>
        /// Reads the node's decrypted UserData1 through ReadNodeInfo directly, without the retry
        /// loop in GetNodeInfo, so read exceptions reach the caller and errorMessage stays empty.
        /// </summary>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            errorMessage = string.Empty;
            NodeInfo ni;
            int numRegisteredNodesTemp;
            
            if (ReadNodeInfo(nodeName, false, out ni, out numRegisteredNodesTemp))
            {
                userData1 = ni.UserData1;
                return true;
            }
            else
            {
                userData1 = string.Empty;
            }

            return false;
        }

        /// <summary>
        /// Stores the encrypted value on the LicenseNodeSetting entry matching nodeName. When no
        /// entry matches, nothing is written but the call still returns true.
        /// </summary>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            List<AttValuePair> atts = default(List<AttValuePair>);
            bool r = false;
            errorMessage = string.Empty;

            try
            {
                userData1 = EncryptString(userData1);
                atts = new List<AttValuePair>(3);
                atts.Add(new AttValuePair("UserData1", userData1));

                r = AddAttributesToNode(nodeName, atts);
            }
            catch (Exception ex)
            {
                errorMessage += ex.Message;
            }

            return r;
        }

        /// <summary>
        /// Run last by every constructor, after lv exists, because it calls into lv.QlmLicense.
        /// </summary>
        private void SetDefaultLicense()
        {
            computerName = Environment.MachineName;

            if (lv.QlmLicense != null)
            {
                lv.QlmLicense.SetDefaultLicense(string.Empty);
            }
        }

        /// <summary>
        /// Classifies the database by re-reading MainSettings into activationKey, computerKey and
        /// computerID. Those fields are overwritten on every call, and set to empty when the read
        /// fails. The decrypted stored Location is compared with the current path, without regard
        /// to case.
        /// </summary>
        private QlmActivationStatus EnsureDbStatus(out string message)
        {
            QlmActivationStatus r = QlmActivationStatus.Undefined;

            message = string.Empty;

            string dbp;
            string dbe;

            if (GetDbData(out dbp, out dbe, out this.activationKey, out this.computerKey, out this.computerID, out message))
            {
                // Because DecryptDbPath keys on the path the file is opened from, a registration
                // read from another location does not decrypt to this path and falls into the
                // mismatch branches.
                if (string.Compare(dbp, this.dbPath, true) == 0)
                {
                    if (File.Exists(this.dbPath))
                    {
                        r = QlmActivationStatus.DbValid;
                    }
                    else
                    {
                        message = string.Format(Resources.Res_Floating_DbPath_NotFound, this.dbPath);
                        r = QlmActivationStatus.DbNotFound;
                    }
                }
                else if (string.IsNullOrEmpty(this.activationKey))
                {
                    r = QlmActivationStatus.DbNoLicense;
                    message = string.Format(Resources.Res_Floating_NoLicenseRegistered);
                }
                else
                {
                    r = QlmActivationStatus.DbPathMismatch;
                    message = string.Format(Resources.Res_Floating_DbLocationDoesNotMatch, dbe, this.dbPath);
                }
            }
            else
            {
                // After a failed read, the outputs show how far it got: no Location means the
                // database is treated as missing, and a Location without all three keys means no
                // license.
                message += string.Format(Resources.Res_Floating_CannotRetrieveInfo, this.dbPath);

                if (string.IsNullOrEmpty(dbp))
                {
                    r = QlmActivationStatus.DbNotFound;
                }
                else if (string.IsNullOrEmpty(this.activationKey) || string.IsNullOrEmpty(this.computerID) || string.IsNullOrEmpty(this.computerKey))
                {
                    r = QlmActivationStatus.DbNoLicense;
                }
                else
                {
                    r = QlmActivationStatus.Undefined;
                }
            }

            return r;
        }

        /// <summary>
        /// Validates the key fields loaded by InitializeDb or EnsureDbStatus. It stops early only
        /// when both the activation key and the computer key are empty. On success the allowed
        /// seats come from the license, and the seats in use are the current count of
        /// LicenseNodeSetting entries.
        /// </summary>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            bool r = false;

            errorMsg = string.Empty;
            totalNumLicenses = -1;
            numActiveLicenses = -1;

            if (string.IsNullOrEmpty(activationKey))
            {
                if (string.IsNullOrEmpty(computerKey))
                {
                    errorMsg = string.Format(Resources.Res_Floating_NoLicenseRegistered);
                    return false;
                }
            }

            bool b = false;

            if (lv.ValidateLicense(activationKey, computerKey, computerID, ref b, ref errorMsg))
            {
                totalNumLicenses = lv.QlmLicense.NumberOfLicenses;
                // GetNodeCount returns 0 when the file cannot be read, so a read failure shows up
                // as no seats in use.
                numActiveLicenses = GetNodeCount();
                r = true;
            }

            return r;
        }

        /// <summary>
        /// Loads the database, creating or restoring it first if the file is missing. Reads are
        /// retried ConcurrentAccessRetries times with WaitBetweenRetries between failures; for
        /// instance, 3 retries with a 100 ms wait try for about 300 ms. A final attempt is then
        /// made under a lock keyed on _nodeName.
        /// </summary>
        private XmlDocument LoadDatabaseDocument()
        {
            XmlDocument doc = null;

            if (!File.Exists(dbPath))
            {
                // The document built here is replaced by the load below whenever that load
                // succeeds.
                doc = CreateNewDatabase();
            }

            int j = 0;

            while (j < ConcurrentAccessRetries)
            {
                try
                {
                    doc = LoadXml(dbPath);
                    if (doc != null)
                    {
                        break;
                    }
                    Thread.Sleep(WaitBetweenRetries);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
                j++;
            }

            if (doc == null)
            {
                LockFile lck = new LockFile(lockFolder, _nodeName);

                try
                {
                    doc = LoadXml(dbPath);
                    // Still unreadable under the lock, the file is rebuilt from the backup or from
                    // scratch.
                    if (doc == null)
                    {
                        doc = CreateNewDatabase();
                    }
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }

            return doc;
        }

        /// <summary>
        /// Copies the whole file into memory through a FileShare.ReadWrite stream, so the read does
        /// not block other processes that hold the file open for writing, and then parses the copy.
        /// The loop handles short reads and stops at end of stream. Any error is logged and
        /// returned as null.
        /// </summary>
        private XmlDocument LoadXml(string documentFile)
        {
            XmlDocument doc = null;
            try
            {
                FileStream fstream = new FileStream(documentFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                try
                {
                    Byte[] buffer = new byte[fstream.Length];
                    int offset = 0;
                    int remaining = (int)fstream.Length;
                    int read = 0;

                    while (remaining > 0)
                    {
                        read = fstream.Read(buffer, offset, remaining);
                        if (read == 0)
                        {
                            break;
                        }
                        offset += read;
                        remaining -= read;
                    }

                    MemoryStream mstream = new MemoryStream(buffer);

                    try
                    {
                        doc = new XmlDocument();
                        doc.Load(mstream);
                    }
                    finally
                    {
                        if (mstream != null)
                        {
                            mstream.Dispose();
                        }
                    }
                }
                finally
                {
                    if (fstream != null)
                    {
                        fstream.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 25, "QlmFloatingLicenseMgr.LoadXml", ex.Message);
                doc = null;
            }
            return doc;
        }

        /// <summary>
        /// XmlAttributeCollection.Append replaces an attribute of the same name. Errors are only
        /// logged, so the node may be left without the attribute.
        /// </summary>
        private void AddAttributeToXmlNode(System.Xml.XmlDocument doc, XmlNode node, string attribute, string value)
        {
            try
            {
                System.Xml.XmlAttribute att = doc.CreateAttribute(attribute);
                att.Value = value;
                node.Attributes.Append(att);
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 30, "QlmFloatingLicenseMgr.CreateXmlData", ex.Message);
            }
        }

        /// <summary>
        /// Lowercases the path first, so paths that differ only in case encrypt alike. Under the
        /// Default algorithm the lowercased path is also part of the key; otherwise the lowercased
        /// path is stored as plain text. Errors give an empty string.
        /// </summary>
        private string EncryptDbPath(string dbPath)
        {
            string r = string.Empty;
            try
            {
                string lower = dbPath.ToLower();
                if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
                {
                    r = XmlSerializationUtils.GetResource(lower, lower + QlmLanguageEncoding1.DecodeKey(QlmLanguageEncoding1.GetEncodedKey()), System.Text.Encoding.Unicode);
                }
                else
                {
                    r = lower;
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 35, "QlmFloatingLicenseMgr.EncryptAttributeValue", ex.Message);
            }
            return r;
        }

        /// <summary>
        /// Decryption is keyed on the lowercased path the file is currently opened from, not on the
        /// stored value. When decryption throws, the stored value is returned unchanged.
        /// </summary>
        private string DecryptDbPath(string encPath, string dbPath)
        {
            string lower = dbPath.ToLower();
            try
            {
                if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
                {
                    return XmlSerializationUtils.SetResource(encPath, lower + QlmLanguageEncoding1.DecodeKey(QlmLanguageEncoding1.GetEncodedKey()), System.Text.Encoding.Unicode);
                }
                else
                {
                    return encPath;
                }
            }
            catch { }
            return encPath;
        }

        //USed for encrypting attribute values
        private string EncryptAttributeValue(string value)
        {
            // The key here does not depend on the path. With any algorithm other than Default,
            // values are stored as plain text, so Offline is written literally as "False".
            if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
            {
                return XmlSerializationUtils.GetResource(value, QlmLanguageEncoding1.DecodeKey(QlmLanguageEncoding1.GetEncodedKey()), System.Text.Encoding.Unicode);
            }
            return value;
        }

        private string DecryptAttributeValue(string value)
        {
            // Must mirror EncryptAttributeValue. Switching the license's algorithm after values
            // were written leaves them unreadable, and the Parse helpers then fall back to their
            // defaults.
            if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
            {
                return XmlSerializationUtils.SetResource(value, QlmLanguageEncoding1.DecodeKey(QlmLanguageEncoding1.GetEncodedKey()), System.Text.Encoding.Unicode);
            }
            return value;
        }

        /// <summary>
        /// Builds and saves a new file: an XmlData root holding an empty QlmLicenseServer element,
        /// with the encrypted location and any known keys set as root attributes. Save errors are
        /// logged and rethrown.
        /// </summary>
        public XmlDocument CreateFloatingLicenseFile(string file)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement xmlData = doc.CreateElement("XmlData");
            doc.AppendChild(xmlData);

            XmlElement qlmData = doc.CreateElement("QlmLicenseServer");
            xmlData.AppendChild(qlmData);

            // The location is encrypted from the dbPath in effect before the field is reassigned
            // below; CreateNewDatabase passes the same path, so both are equal there.
            this.AddAttributeToXmlNode(doc, xmlData, "Location", EncryptDbPath(dbPath));

            this.dbPath = file;

            if (!string.IsNullOrEmpty(this.activationKey))
            {
                this.AddAttributeToXmlNode(doc, xmlData, "ActivationKey", this.activationKey);
            }
            if (!string.IsNullOrEmpty(this.computerKey))
            {
                this.AddAttributeToXmlNode(doc, xmlData, "ComputerKey", this.computerKey);
            }
            if (!string.IsNullOrEmpty(this.computerID))
            {
                this.AddAttributeToXmlNode(doc, xmlData, "ComputerID", this.computerID);
            }

            try
            {
                doc.Save(file);
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 40, "QlmOL.CreateNewFile", ex.Message);
                throw;
            }

            return doc;
        }

        /// <summary>
        /// Prefers the backup made by TerminateAutomaticDbRegistration, copying it over the
        /// database path. A rebuilt file therefore keeps the earlier content but starts with no
        /// seat entries.
        /// </summary>
        private XmlDocument CreateNewDatabase()
        {
            string antibackup = dbPath + ".backup";
            XmlDocument doc = null;

            if (File.Exists(antibackup))
            {
                doc = LoadXml(antibackup);
                File.Copy(antibackup, dbPath, true);
            }
            else
            {
                doc = CreateFloatingLicenseFile(dbPath);
            }

            return doc;
        }

        private bool AddAttributesToNode(string nodeName, string tag, string attribute, string value)
        {
            try
            {
                LockFile lck = new LockFile(lockFolder, nodeName);

                try
                {

                    XmlDocument doc = LoadDatabaseDocument();
                    if (null == doc)
                    {
                        throw new Exception("Failed to load xml file");
                    }

                    XmlNode node = doc.SelectSingleNode(tag);
                    if (node != null)
                    {
                        XmlAttribute att = null;
                        try
                        {
                            att = node.Attributes[attribute];
                            if (att == null)
                            {
                                att = doc.CreateAttribute(attribute);
                                node.Attributes.Append(att);
                            }
                        }
                        catch
                        {
                            att = doc.CreateAttribute(attribute);
                            node.Attributes.Append(att);
                        }

                        if (att != null)
                        {
                            att.Value = value;
                        }
                    }
                    else
                    {
                        XmlNode root = doc.DocumentElement;

                        string rts = Path.GetFileName(tag);

                        XmlElement ajs = doc.CreateElement(rts);

                        XmlAttribute sa = doc.CreateAttribute(attribute);
                        sa.Value = value;

                        ajs.Attributes.Append(sa);
                        root.AppendChild(ajs);
                    }

                    doc.Save(dbPath);
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 45, "QlmOL.AddValuesToXml", ex.Message);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Sets each tag/attribute pair under the lock and saves the file once at the end. A pair
        /// whose tag selects no node gets a new element under the document root, holding only that
        /// one attribute. Errors are logged and rethrown.
        /// </summary>
        private bool CreateXmlMappedNode(string nodeName, List<XmlDataValue> xmlDataValues)
        {
            try
            {
                LockFile lck = new LockFile(lockFolder, nodeName);

                try
                {

                    XmlDocument doc = LoadDatabaseDocument();

                    XmlNode nd = null;
                    string tags = string.Empty;
                    System.Xml.XmlElement sn = null;
                    System.Xml.XmlAttribute sa = null;

                    foreach (XmlDataValue pair in xmlDataValues)
                    {
                        if (string.Compare(pair.Tag, tags) != 0)
                        {
                            nd = doc.SelectSingleNode(pair.Tag);
                        }

                        if (nd != null)
                        {
                            System.Xml.XmlAttribute att = null;
                            try
                            {
                                att = nd.Attributes[pair.Attribute];
                                if (att == null)
                                {
                                    att = doc.CreateAttribute(pair.Attribute);
                                    nd.Attributes.Append(att);
                                }
                            }
                            catch
                            {
                                att = doc.CreateAttribute(pair.Attribute);
                                nd.Attributes.Append(att);
                            }

                            if (att != null)
                            {
                                att.Value = pair.Value;
                            }
                        }
                        else
                        {
                            XmlNode root = doc.DocumentElement;

                            // Only the last path segment names the new element; for example,
                            // "//QlmLicenseServer/MainSettings" creates an element named
                            // MainSettings.
                            string rts = Path.GetFileName(pair.Tag);

                            sn = doc.CreateElement(rts);

                            sa = doc.CreateAttribute(pair.Attribute);
                            sa.Value = pair.Value;

                            sn.Attributes.Append(sa);
                            root.AppendChild(sn);
                        }
                    }
                    doc.Save(dbPath);
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 50, "QlmFloatingLicenseMgr.CreateXmlMappedNode", ex.Message);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Updates attributes of the node the tag selects, adding any that are missing. When the
        /// tag selects nothing, the file is not saved, yet the method still returns true. Errors
        /// are logged and rethrown.
        /// </summary>
        private bool AddAttributesToNode(string nodeName, string tag, List<AttValuePair> attValuePairs)
        {
            try
            {
                LockFile lck = new LockFile(lockFolder, nodeName);

                try
                {

                    XmlDocument doc = LoadDatabaseDocument();
                    XmlNode node = doc.SelectSingleNode(tag);

                    if (node != null)
                    {
                        foreach (AttValuePair pair in attValuePairs)
                        {
                            System.Xml.XmlAttribute att = null;
                            try
                            {
                                att = node.Attributes[pair.Attribute];
                                if (att == null)
                                {
                                    att = doc.CreateAttribute(pair.Attribute);
                                    node.Attributes.Append(att);
                                }
                            }
                            catch
                            {
                                att = doc.CreateAttribute(pair.Attribute);
                                node.Attributes.Append(att);
                            }

                            if (att != null)
                            {
                                att.Value = pair.Value;
                            }
                        }

                        doc.Save(dbPath);
                    }
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 55, "QlmFloatingLicenseMgr.AddAttributesToMappedNode", ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Updates the first LicenseNodeSetting whose Name matches, without regard to case, and
        /// saves; when no entry matches, nothing is saved. An entry without a Name attribute makes
        /// att null, and the resulting exception is logged and rethrown.
        /// </summary>
        private bool AddAttributesToNode(string nodeName, List<AttValuePair> attValuePairs)
        {
            try
            {
                LockFile lck = new LockFile(lockFolder, nodeName);

                try
                {

                    XmlDocument doc = LoadDatabaseDocument();
                    System.Collections.IEnumerator en = doc.SelectNodes(@"//LicenseNodeSetting").GetEnumerator();

                    while (en.MoveNext())
                    {
                        XmlNode nd = (XmlNode)en.Current;
                        if (nd != null)
                        {
                            XmlAttribute att = nd.Attributes["Name"];
                            if (string.Compare(nodeName, att.Value, true) == 0)
                            {
                                foreach (AttValuePair pair in attValuePairs)
                                {
                                    System.Xml.XmlAttribute att1 = null;
                                    try
                                    {
                                        att1 = nd.Attributes[pair.Attribute];
                                        if (att1 == null)
                                        {
                                            att1 = doc.CreateAttribute(pair.Attribute);
                                            nd.Attributes.Append(att1);
                                        }
                                    }
                                    catch
                                    {
                                        att1 = doc.CreateAttribute(pair.Attribute);
                                        nd.Attributes.Append(att1);
                                    }

                                    if (att1 != null)
                                    {
                                        att1.Value = pair.Value;
                                    }
                                }

                                doc.Save(dbPath);

                                break;
                            }
                        }
                    }
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 95, "QlmFloatingLicenseMgr.AddAttributesToMappedNode2", ex.Message);
                throw;
            }

            return true;
        }

        /// <summary>
        /// Same read as GetDbDataEx1, with the stored version numbers discarded.
        /// </summary>
        public override bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
        {
            int majorVersion, minorVersion;
            return GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out majorVersion, out minorVersion, out errorMessage);
        }

        /// <summary>
        /// Reads the registration from QlmLicenseServer/MainSettings. It returns false without
        /// creating anything when dbPath is empty or the file is missing, and also when the element
        /// is absent. Load exceptions are logged and rethrown.
        /// </summary>
        public override bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
        {
            bool r = false;
            errorMessage = string.Empty;

            try
            {
                dbPathInDb = string.Empty;
                activationKey = string.Empty;
                dbDecryptedPathInDb = string.Empty;
                computerKey = string.Empty;
                computerID = string.Empty;
                majorVersion = -1;
                minorVersion = -1;

                if (string.IsNullOrEmpty(dbPath))
                {
                    errorMessage = Resources.Res_Floating_DbPath_Empty;
                    return false;
                }

                if (!File.Exists(dbPath))
                {
                    errorMessage = string.Format(Resources.Res_Floating_DbPath_Empty, dbPath);
                    return false;
                }

                XmlDocument doc = LoadDatabaseDocument();
                if (null == doc)
                {
                    errorMessage = string.Format(Resources.Res_Floating_FileIsNotWritable, dbPath);
                    return false;
                }

                XmlNode commandNode = doc.SelectSingleNode(@"//QlmLicenseServer/MainSettings");
                if (commandNode != null)
                {
                    try
                    {
                        // dbDecryptedPathInDb receives the raw stored Location, and dbPathInDb the
                        // decrypted one.
                        dbDecryptedPathInDb = GetAttributeValue(commandNode, "Location");
                        dbPathInDb = GetAttributeValue(commandNode, "Location");
                        if (!string.IsNullOrEmpty(dbPathInDb))
                        {
                            dbPathInDb = DecryptDbPath(dbPathInDb, dbPath);
                        }
                        activationKey = GetAttributeValue(commandNode, "ActivationKey");
                        // A missing or non-numeric version reads as -1.
                        majorVersion = GetAttributeIntValue(commandNode, "MajorVersion", -1);
                        minorVersion = GetAttributeIntValue(commandNode, "MinorVersion", -1);
                        // The result is set before the keys are read; GetAttributeValue swallows
                        // its own errors, so reading the keys does not undo it.
                        r = true;
                        computerKey = GetAttributeValue(commandNode, "ComputerKey");
                        computerID = GetAttributeValue(commandNode, "ComputerID");
                    }
                    catch (Exception ex)
                    {
                        errorMessage = string.Format(Resources.Res_Floating_ErrorReadingXml, dbPath, ex.Message);
                        QlmLicense.LogEvent(QlmLogType.Error, 60, "QlmFloatingLicenseMgr.GetDbData", errorMessage);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Resources.Res_Floating_ErrorLoadingXml, dbPath, ex.Message);
                QlmLicense.LogEvent(QlmLogType.Error, 5, "QlmFloatingLicenseMgr.GetDbData", errorMessage);
                throw;
            }

            return r;
        }

        /// <summary>
        /// Appends a seat entry for nodeName, making sure a backup exists first. It returns true
        /// when the entry is written or already present, and throws on any other failure.
        /// </summary>
        private bool CreateNodeInfo(string nodeName)
        {
            LockFile lck = null;

            try
            {
                if (!File.Exists(dbPath + ".backup"))
                {
                    TerminateAutomaticDbRegistration();
                }

                lck = new LockFile(lockFolder, nodeName);

                try
                {
                    int currentNodes;

                    // The existence check is repeated under the lock because another process may
                    // have added the entry since the caller's check.
                    if (GetNodeInfo(nodeName, false, out currentNodes))
                    {
                        return true;
                    }

                    XmlDocument doc = LoadDatabaseDocument();

                    // If the file has no QlmLicenseServer element, root is null and the append
                    // throws, which is logged and rethrown.
                    XmlNode root = doc.SelectSingleNode("//QlmLicenseServer");

                    XmlNode node = doc.CreateElement("LicenseNodeSetting");
                    root.AppendChild(node);

                    XmlAttribute att = doc.CreateAttribute("Name");
                    att.Value = nodeName;
                    node.Attributes.Append(att);

                    //add time stamp of when this node was added
                    att = doc.CreateAttribute("TimeStamp");
                    // TimeStamp is stored unencrypted and formatted with the current culture.
                    // RemoveDeactivatedLicenses reads it with the "O" and "u" formats.
                    att.Value = DateTime.UtcNow.ToString(@"yyyy-M-d\\THH:mm:ss.fff\\Z");
                    node.Attributes.Append(att);

                    //add offline
                    att = doc.CreateAttribute("Offline");
                    // New entries start online, with a minimum start date and a duration of -1, so
                    // ReadNodeInfo and the purge see a consistent offline state.
                    att.Value = EncryptAttributeValue(bool.FalseString);
                    node.Attributes.Append(att);

                    //add offline date to check when offline period is over
                    att = doc.CreateAttribute("OfflineStartDate");
                    att.Value = EncryptAttributeValue(DateTime.MinValue.ToString(@"yyyy-M-d\\THH:mm:ss.fff\\Z", CultureInfo.InvariantCulture.DateTimeFormat));
                    node.Attributes.Append(att);

                    //add offline duration for the offline flag to be valid
                    att = doc.CreateAttribute("OfflineDuration");
                    att.Value = EncryptAttributeValue("-1");
                    node.Attributes.Append(att);

                    doc.Save(dbPath);
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 65, "QlmFloatingLicenseMgr.CreateNodeInfo", ex.Message);
                throw;
            }
            return true;
        }

        /// <summary>
        /// Deletes the first entry whose Name matches nodeName, without regard to case, and saves.
        /// The navigator comes from the editable XmlDocument, which is what lets DeleteSelf work.
        /// </summary>
        private bool RemoveNodeInfo(string nodeName)
        {
            bool ret = false;
            try
            {
                LockFile lck = new LockFile(lockFolder, nodeName);

                try
                {
                    XmlDocument doc = LoadDatabaseDocument();
                    XPathNodeIterator nodeIterator = doc.CreateNavigator().Select("//LicenseNodeSetting");

                    while (nodeIterator.MoveNext())
                    {
                        QlmLicense.LogEvent(QlmLogType.Information, 205, "QlmFloatingLicenseMgr.RemoveNodeInfo", string.Format("Checking nodename {0}", nodeName));

                        XPathNavigator node = nodeIterator.Current;
                        if (string.Compare(node.GetAttribute("Name", ""), nodeName, true) == 0)
                        {
                            QlmLicense.LogEvent(QlmLogType.Information, 210, "QlmFloatingLicenseMgr.RemoveNodeInfo", string.Format("Found node with nodename {0}", nodeName));

                            node.DeleteSelf();
                            doc.Save(dbPath);
                            ret = true;
                            break;
                        }
                    }
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 70, "QlmFloatingLicenseMgr.RemoveNodeInfo", ex.Message);
                throw;
            }
            return ret;
        }

        /// <summary>
        /// Deletes every entry named in the list in one pass under a lock keyed on _nodeName, and
        /// saves once if anything was removed. The caller's list is changed: matched names are
        /// removed, so only names that were not found remain.
        /// </summary>
        private bool RemoveNodeInfos(List<string> nodesToUnregister)
        {
            bool r = false;
            try
            {
                LockFile lck = new LockFile(lockFolder, _nodeName);

                try
                {
                    XmlDocument doc = LoadDatabaseDocument();
                    XPathNavigator nav = doc.CreateNavigator();
                    XPathNodeIterator nodeIterator = nav.Select("//LicenseNodeSetting");

                    while (nodeIterator.MoveNext())
                    {
                        XPathNavigator node = nodeIterator.Current;
                        string n = node.GetAttribute("Name", "");

                        int i = 0;
                        foreach (string n1 in nodesToUnregister)
                        {
                            if (string.Compare(n, n1, true) == 0)
                            {
                                // Deleting the current node disturbs the iterator, so the scan
                                // restarts from the first entry. For example, with the list [A,B]
                                // and entries A, C, B: A is deleted and the list becomes [B]; the
                                // restarted scan skips C and deletes B. Each listed name removes
                                // only one entry.
                                node.DeleteSelf();
                                r = true;
                                nodesToUnregister.RemoveAt(i);
                                nodeIterator = nav.Select("//LicenseNodeSetting");
                                break;
                            }
                            i++;
                        }
                    }

                    if (r)
                    {
                        doc.Save(dbPath);
                    }
                }
                finally
                {
                    if (lck != null)
                    {
                        lck.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 75, "QlmFloatingLicenseMgr.RemoveNodeInfos", ex.Message);
                throw;
            }
            return r;
        }

        /// <summary>
        /// Retries ReadNodeInfo when it throws. After every retry has failed it returns false,
        /// which callers cannot tell apart from "not found".
        /// </summary>
        private bool GetNodeInfo(string nodeName, bool getCount, out int numRegisteredNodes)
        {
            int j = 0;
            numRegisteredNodes = 0;

            while (j < ConcurrentAccessRetries)
            {
                NodeInfo ni;

                try
                {
                    return ReadNodeInfo(nodeName, getCount, out ni, out numRegisteredNodes);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
                ++j;
            }

            return false;
        }

        /// <summary>
        /// Same retry loop, also returning the entry's details; the log line names this manager's
        /// own node, not the one being looked up.
        /// </summary>
        private bool GetNodeInfo(string nodeName, bool getCount, out NodeInfo nodeInfo, out int numRegisteredNodes)
        {
            int j = 0;
            numRegisteredNodes = 0;
            nodeInfo = null;

            while (j < ConcurrentAccessRetries)
            {
                try
                {
                    QlmLicense.LogEvent(QlmLogType.Information, 115, "QlmFloatingLicenseMgr.GetNodeInfo", String.Format("Checking node {0}", _nodeName));
                    return ReadNodeInfo(nodeName, getCount, out nodeInfo, out numRegisteredNodes);
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
                ++j;
            }

            return false;
        }

        /// <summary>
        /// Finds entries to purge and removes them, with automatic registration switched off for
        /// the duration and restored in the finally block even on error. The file is read without
        /// taking the lock. Returns the number of entries flagged, or -1 when none were.
        /// </summary>
        private int RemoveDeactivatedLicenses()
        {
            bool ona = EnableAutomaticRegistration;

            EnableAutomaticRegistration = false;

            int n = -1;

            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNavigator nav = doc.CreateNavigator();

                List<string> nodesToUnregister = new List<string>();
                XPathNodeIterator nodeIterator = nav.Select("//LicenseNodeSetting");
                while (nodeIterator.MoveNext())
                {
                    XPathNavigator node = nodeIterator.Current;

                    string name = node.GetAttribute("Name", "");
                    string ts = node.GetAttribute("TimeStamp", "");
                    bool flag = false;

                    // A RemoveNodeTimeout of -1 turns off purging by age; entries without a
                    // TimeStamp are never purged by age.
                    if (RemoveNodeTimeout != -1 && !string.IsNullOrEmpty(ts))
                    {
                        try
                        {
                            DateTime val;

                            try
                            {
                                val = DateTime.ParseExact(ts, "O", CultureInfo.InvariantCulture.DateTimeFormat);
                            }
                            catch
                            {
                                val = DateTime.ParseExact(ts, "u", null);
                            }

                            TimeSpan ts1 = DateTime.UtcNow - val;

                            // The timeout is in minutes. For example, with a timeout of 60, an
                            // entry stamped 90 minutes ago is flagged.
                            if (ts1.TotalMinutes > RemoveNodeTimeout)
                            {
                                nodesToUnregister.Add(name);
                                flag = true;
                            }
                        }
                        catch
                        {
                            // A TimeStamp that neither format accepts also flags the entry for
                            // removal.
                            nodesToUnregister.Add(name);
                            flag = true;
                        }
                    }

                    bool offlineFlag = ParseBoolAttribute(node, "Offline", false, true);
                    if (!flag && offlineFlag)
                    {
                        DateTime offlineStartDate = ParseDateTimeAttribute(node, "OfflineStartDate", DateTime.MinValue, true);

                        TimeSpan offlineTimepsan = DateTime.UtcNow - offlineStartDate;

                        int offlineDuration = ParseIntAttribute(node, "OfflineDuration", -1, true);
                        // The offline duration is in hours. For example, an entry that went
                        // offline 30 hours ago with a duration of 24 is flagged. A missing start
                        // date parses as DateTime.MinValue, so its elapsed time exceeds any
                        // duration.
                        if (offlineTimepsan.TotalHours >= offlineDuration)
                        {
                            nodesToUnregister.Add(name);
                            flag = true;
                        }
                    }
                }

                if (nodesToUnregister.Count > 0)
                {
                    // The count reflects the names flagged before RemoveNodeInfos runs, not what
                    // that call actually deleted.
                    n = nodesToUnregister.Count;
                    RemoveNodeInfos(nodesToUnregister);
                }

                return n;
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 80, "QlmFloatingLicenseMgr.RemoveDeactivatedLicenses", ex.Message);
                throw;
            }
            finally
            {
                EnableAutomaticRegistration = ona;
            }
        }

        /// <summary>
        /// Scans every LicenseNodeSetting, counting entries and decoding the first one whose Name
        /// matches, without regard to case. With getCount false the scan stops at the match, so the
        /// count is that entry's position. For example, with entries A, B, C and a search for B:
        /// getCount false gives 2, and true gives 3. Errors are logged and rethrown.
        /// </summary>
        private bool ReadNodeInfo(string nodeName, bool getCount, out NodeInfo nodeInfo, out int numRegisteredNodes)
        {
            string ut;
            bool r = false;
            numRegisteredNodes = 0;
            nodeInfo = null;

            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNodeIterator nodeIterator = doc.CreateNavigator().Select("//LicenseNodeSetting");
                while (nodeIterator.MoveNext())
                {
                    numRegisteredNodes++;

                    // After the match, the remaining entries are only counted.
                    if (r)
                    {
                        continue;
                    }
                    XPathNavigator node = nodeIterator.Current;
                    string name = node.GetAttribute("Name", "");
                    if (string.Compare(name, nodeName, true) == 0)
                    {
                        r = true;

                        nodeInfo = new NodeInfo();

                        nodeInfo.Offline = ParseBoolAttribute(node, "Offline", false, true);
                        nodeInfo.OfflineDuration = ParseIntAttribute(node, "OfflineDuration", -1, true);
                        nodeInfo.OfflineStartDate = ParseDateTimeAttribute(node, "OfflineStartDate", DateTime.MinValue, true);

                        nodeInfo.NodeName = name;

                        // UserData1 is not attribute-encrypted; it goes through the base
                        // DecryptString instead.
                        ut = ParseStringAttribute(node, "UserData1", "", false);
                        nodeInfo.UserData1 = DecryptString(ut);

                        if (!getCount)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 85, "QlmFloatingLicenseMgr.GetNodeInfo", ex.Message);
                throw;
            }
            return r;
        }

        /// <summary>
        /// Retries the scan when it throws and gives an empty string once every retry has failed.
        /// </summary>
        private string GetNodeRegistrationInfo()
        {
            int j = 0;

            while (j < ConcurrentAccessRetries)
            {
                try
                {
                    return GetNodeRegistrationInfo1();
                }
                catch
                {
                    Thread.Sleep(WaitBetweenRetries);
                }
                ++j;
            }

            return string.Empty;
        }

        /// <summary>
        /// Errors are logged and reported as 0 entries.
        /// </summary>
        private int GetNodeCount()
        {
            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNodeIterator nodeIterator = doc.CreateNavigator().Select("//LicenseNodeSetting");
                return nodeIterator.Count;
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 90, "QlmFloatingLicenseMgr.GetNodeCount", ex.Message);
            }
            return 0;
        }

        private string GetNodeRegistrationInfo1()
        {
            string sb = string.Empty;
            try
            {
                XPathDocument doc = new XPathDocument(dbPath);
                XPathNodeIterator nodeIterator = doc.CreateNavigator().Select("//LicenseNodeSetting");
                while (nodeIterator.MoveNext())
                {
                    XPathNavigator node = nodeIterator.Current;
                    string name = node.GetAttribute("Name", "");
                    string ts = node.GetAttribute("TimeStamp", "");
                    // Each entry adds ";name=timestamp". A name that itself contains ';' adds an
                    // extra segment to the count in GetNumberOfRegisteredNodes.
                    sb += string.Format(";{0}={1}", name, ts);
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(QlmLogType.Error, 90, "QlmFloatingLicenseMgr.GetNodeRegistrationInfo", ex.Message);
                throw;
            }
            return sb;
        }

        private void SaveXmlDoc(System.Xml.XPath.XPathNavigator nav)
        {
            //Save the new customer data file
            XmlWriterSettings xst = new XmlWriterSettings();
            xst.Indent = true;
            XmlWriter writer = XmlWriter.Create(dbPath, xst);

            try
            {
                nav.WriteSubtree(writer);
                writer.Close();
            }
            finally
            {
                if (writer != null)
                {
                    writer.Dispose();
                }
            }
        }

        /// <summary>
        /// A missing attribute, or any error while reading it, gives an empty string.
        /// </summary>
        private string GetAttributeValue(System.Xml.XmlNode node, string attribute)
        {
            string r = string.Empty;
            try
            {
                System.Xml.XmlAttribute att = node.Attributes[attribute];
                if (att != null)
                {
                    r = att.Value;
                }
            }
            catch
            {
            }
            return r;
        }

        /// <summary>
        /// A missing or non-numeric value (for example "12a") gives the supplied default.
        /// </summary>
        private int GetAttributeIntValue(System.Xml.XmlNode node, string attribute, int defaultValue)
        {
            int r = defaultValue;
            try
            {
                System.Xml.XmlAttribute att = node.Attributes[attribute];
                if (att != null)
                {
                    r = Convert.ToInt32(att.Value);
                }
            }
            catch
            {
            }
            return r;
        }

        /// <summary>
        /// Decrypts only when the encrypted flag is set and the Default algorithm is active.
        /// Convert.ToBoolean accepts "True" or "False" in any case; anything else falls back to the
        /// default.
        /// </summary>
        private bool ParseBoolAttribute(System.Xml.XPath.XPathNavigator sub, string att_name, bool defaultValue, bool encrypted)
        {
            bool r = defaultValue;
            string val = sub.GetAttribute(att_name, "");
            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    if (encrypted == true)
                    {
                        if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
                        {
                            val = DecryptAttributeValue(val);
                        }
                    }

                    r = Convert.ToBoolean(val);
                }
                catch
                {
                }
            }

            return r;
        }

        private DateTime ParseDateTimeAttribute(System.Xml.XPath.XPathNavigator sub, string att_name, DateTime defaultValue, bool encrypted)
        {
            DateTime r = defaultValue;
            string val = sub.GetAttribute(att_name, "");
            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    if (encrypted == true)
                    {
                        if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
                        {
                            val = DecryptAttributeValue(val);
                        }
                    }

                    // The format must match the one used by SetOfflineModeEx and CreateNodeInfo; a
                    // value that does not match returns the default.
                    r = DateTime.ParseExact(val, @"yyyy-M-d\\THH:mm:ss.fff\\Z", CultureInfo.InvariantCulture.DateTimeFormat);
                }
                catch
                {
                }
            }

            return r;
        }

        /// <summary>
        /// A missing value, a failed decryption or a non-numeric value all return the default.
        /// </summary>
        private int ParseIntAttribute(System.Xml.XPath.XPathNavigator sub, string att_name, int defaultValue, bool encrypted)
        {
            int r = defaultValue;
            string val = sub.GetAttribute(att_name, "");
            if (!string.IsNullOrEmpty(val))
            {
                try
                {
                    if (encrypted == true)
                    {
                        if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
                        {
                            val = DecryptAttributeValue(val);
                        }
                    }

                    r = Convert.ToInt32(val);
                }
                catch
                {
                }
            }

            return r;
        }

        /// <summary>
        /// Returns the raw attribute, or an empty string when it is missing. A failed decryption
        /// leaves the raw value in place.
        /// </summary>
        private string ParseStringAttribute(System.Xml.XPath.XPathNavigator sub, string att_name, string defaultValue, bool encrypted)
        {
            string r = sub.GetAttribute(att_name, "");
            if (!string.IsNullOrEmpty(r))
            {
                try
                {
                    if (encrypted == true)
                    {
                        if (lv.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorithm.Default)
                        {
                            r = DecryptAttributeValue(r);
                        }
                    }
                }
                catch
                {
                }
            }

            return r;
        }

        /// <summary>
        /// Attribute name and value consumed by the list-based AddAttributesToNode helpers. The
        /// value is written as given, so callers encrypt it first when the attribute needs
        /// encryption.
        /// </summary>
        private class AttValuePair
        {
            public string Attribute;
            public string Value;

            public AttValuePair(string att, string val)
            {
                Attribute = att;
                Value = val;
            }
        }
    }
}
