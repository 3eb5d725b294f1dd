/*
 * Keeps track of floating license seats in one shared XML database file, where each running
 * application (a "node") holds a seat as an entry under an activated-apps element. The
 * constructors and setters build a QlmFloatingLicenseValidator and set the node name. InitializeDb
 * must run before any database call, because it sets the dbPath and lockFilePath fields that every
 * later read and write depends on. ActivateFloatingLicense checks the database and the stored
 * license, then frees seats whose session or offline period has run out when the pool is full, and
 * adds the caller's entry. Writes take a LockFileHandle on lockFilePath and load the file through
 * GetDbDocument, which retries and falls back to the backup that CreateDbBackup keeps. The
 * activation key, computer key and computer ID fields are shared state:
 * IsDatabaseValidAndLicenseRegistered refreshes them, and ValidateLicense and
 * CreateFloatingLicenseFile read them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Xml;
using System.Xml.XPath;

namespace QlmLicenseLib
{
    [ToolboxItem(false)]
    [ComVisible(true)]
    [Guid("2864E28D-FDCA-4B34-AB15-2126E29610C2")]
    [ProgId("Bratelor.QlmFloatingLicenseMgr")]
    public class QlmFloatingLicenseMgr : QlmFloatingBase
    {
        private const string TraceDllName = "QlmFloatingLicenseMgr";

        /// <summary>
        /// Path of the lock file that every LockFileHandle in this class uses to serialise writes.
        /// Only InitializeDb assigns it, as a file beside the database, so it stays empty until
        /// InitializeDb has run.
        /// </summary>
        private string lockFilePath = String.Empty;
        private SecureString dbPassword = new SecureString();

        /// <summary>
        /// Uses the machine name as the node name. CalculateComputerName must follow the
        /// validator's creation because it reads the validator's license object.
        /// </summary>
        public QlmFloatingLicenseMgr()
        {
            _nodeName = Environment.MachineName;
            computerName = Environment.MachineName;
            // The manager passes itself twice to the validator, which lets the validator call back
            // into this instance. Older stored versions are accepted.
            licenseValidator = new QlmFloatingLicenseValidator(QlmLicense.CreateLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
              , this, this);
            CalculateComputerName();
        }

        /// <summary>
        /// Constructor used to manage the floating licenses.
        /// </summary>
        /// <param name="nodeName"></param>
        public QlmFloatingLicenseMgr(string nodeName)
        {
            // Uses the caller's node name for this instance's seat entry. computerName still comes
            // from the machine.
            _nodeName = nodeName;
            computerName = Environment.MachineName;
            licenseValidator = new QlmFloatingLicenseValidator(QlmLicense.CreateLicense(true, false), QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
              , this, this);
            CalculateComputerName();
        }

        /// <summary>
        /// Constructor used to manage the floating licenses. 
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="license"></param>
        public QlmFloatingLicenseMgr(string nodeName, QlmLicense license)
        {
            _nodeName = nodeName;

            // Wraps the caller's license object directly instead of creating a new one.
            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
              , this, this);
            computerName = Environment.MachineName;
            CalculateComputerName();
        }

        /// <summary>
        /// Constructor used to manage the floating licenses. 
        /// </summary>
        /// <param name="settingsFile"></param>
        /// <param name="nodeName"></param>
        public QlmFloatingLicenseMgr(string nodeName, string settingsFile)
        {
            _nodeName = nodeName;

            // The settings path goes through environment-variable expansion, so a value such as
            // "%APPDATA%\lic.xml" resolves to the user's folder before it is loaded. computerName
            // is assigned here only inside CalculateComputerName.
            QlmLicense license = QlmLicense.CreateLicense(true);
            license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));

            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
              , this, this);
            CalculateComputerName();
        }

        /// <summary>
        /// Constructor used to manage the floating licenses. 
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="dbPath"></param>
        /// <param name="dbPassword"></param>
        /// <param name="settingsFile"></param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, string settingsFile)
        {
            _nodeName = nodeName;

            QlmLicense license = QlmLicense.CreateLicense(true);
            license.LoadSettings(Environment.ExpandEnvironmentVariables(settingsFile));

            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
              , this, this);

            bool ignoreDbFlag;
            String ignoreDbName;

            // Passes the database path and password to the inherited connection setup. The flag
            // and the name it returns are not needed here.
            GetDbConnectionDataEx1(dbPath, dbPassword, false, out ignoreDbFlag, out ignoreDbName);

            CalculateComputerName();
        }

        /// <summary>
        /// Constructor used to manage the floating licenses.
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="dbPath"></param>
        /// <param name="dbPassword"></param>
        /// <param name="license"></param>
        public QlmFloatingLicenseMgr(string nodeName, string dbPath, string dbPassword, QlmLicense license)
        {
            _nodeName = nodeName;

            licenseValidator = new QlmFloatingLicenseValidator(license, QlmFloatingLicenseValidator.VersionHandling.AllowOlderVersion
              , this, this);

            bool ignoreDbFlag;
            String ignoreDbName;

            // Same database setup as the settings-file constructor, but it uses the supplied
            // license object.
            GetDbConnectionDataEx1(dbPath, dbPassword, false, out ignoreDbFlag, out ignoreDbName);

            CalculateComputerName();
        }

        /// <summary>
        /// Assigns a valid license object to be used in several of the methods in QlmFloatingLicenseMgr.
        /// </summary>
        public override IQlmLicense QlmLicenseObject
        {
            set
            {
                // The cast means only QlmLicense instances can be assigned. Any other IQlmLicense
                // implementation throws InvalidCastException. The existing validator is
                // reinitialised, not replaced.
                licenseValidator.Initiliaze((QlmLicense) value);
            }
        }

        /// <summary>
        /// Assign the license that has been saved to a file.
        /// </summary>
        public override string SettingsFile
        {
            set {
                QlmLicense license = QlmLicense.CreateLicense(true);

                license.LoadSettings(Environment.ExpandEnvironmentVariables(value));

                // Replaces the validator with one built by its single-argument constructor. Any
                // MajorVersion and MinorVersion that InitializeDb pushed into the previous
                // validator do not carry over.
                licenseValidator = new QlmFloatingLicenseValidator(license);
            }
        }

        /// <summary>
        /// This should be a unique node name for the machine. Most people choose the
        /// computer name as the node name. The node name must be the same for every call
        /// into this class.
        /// </summary>
        /// <value>must be the same for every call into this class</value>
        public override string NodeName {
            get {
                return _nodeName;
            }
            set {
                _nodeName = value;
            }
        }

        /// <inheritdoc />
        public override string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <inheritdoc />
        public override void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <inheritdoc/>
        public override FloatingDbType DbType {
            get { return FloatingDbType.DbXml; }
        }

        /// <summary>
        /// Reads the key fresh from the database on every call. The locals shadow the cached
        /// fields, so those fields are left unchanged.
        /// </summary>
        public override string GetActivationKey()
        {
            string dbPathInDb;
            string dbDecryptedPathInDb;
            string activationKey;
            string computerKey;
            string computerID;
            string errorMessage;

            // When the database cannot be read, GetDbData returns false and the caller receives an
            // empty string instead of an error.
            if (GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out errorMessage))
                return activationKey;

            return String.Empty;
        }

        /// <summary>
        /// Initializes a floating server.
        /// If the database already holds a license, its activation data is loaded.
        /// If registerDb is true, the database is registered as well.
        /// </summary>
        /// <returns>True or False</returns>
        public override bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errrorMessage)
        {
            // The checks run in a fixed order: existence, writability, registration, stored
            // license data, then optional registration. Any exception ends up in errrorMessage
            // with a false result. licenseRegistered may already be true if the failure happens
            // after the stored key was read.
            bool success = false;
            errrorMessage = String.Empty;
            licenseRegistered = false;
            try
            {
                // this.dbPath must hold the expanded path before GetDbDataEx1 runs below, because
                // that method reads the field, not the parameter.
                string fullDbPath = Environment.ExpandEnvironmentVariables(dbPath);
                this.dbPath = fullDbPath;
                // The lock file sits in the database's directory. For "C:\lic\db.xml" it is
                // created inside "C:\lic", so every node that shares the database also shares the
                // lock.
                lockFilePath = Path.Combine(Path.GetDirectoryName(fullDbPath), StringResources.GetString(13646));

                if (!File.Exists(fullDbPath))
                    throw new QlmLicenseLibException(String.Format(Strings.strQlmFloatingLicenceMgr_010, fullDbPath));

                // A read-only database is rejected up front, because every activation and release
                // has to save the file.
                if ((File.GetAttributes(fullDbPath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new QlmLicenseLibException(String.Format(Strings.strQlmFloatingLicenceMgr_015, fullDbPath));

                // Inside this method, dbPath means the parameter, so IsDbRegistered receives the
                // path as passed, before environment expansion.
                if (!IsDbRegistered(dbPath))
                    throw new QlmLicenseLibException(String.Format(Strings.strQlmFloatingLicenceMgr_020, fullDbPath));

                //Check to see if license is registered in the database
                string fileIDFound;
                string dbAccessSavedFound;
                string activationKeyFound;
                string computerKeyFound;
                string computerIDFound;
                int majorVersionFound;
                int minorVersionFound;
                string errorMessageFound;

                // If the stored data cannot be read, an exception is thrown, which the catch below
                // turns into the error message.
                if (!GetDbDataEx1(out fileIDFound, out dbAccessSavedFound, out activationKeyFound, out computerKeyFound
                 , out computerIDFound, out majorVersionFound, out minorVersionFound, out errorMessageFound))
                    throw new QlmLicenseLibException(String.Format(Strings.strQlmFloatingLicenceMgr_025, dbPath, LastError));

                // A non-empty stored activation key is the only test of whether a license is
                // registered. The computer key and ID are not checked here.
                licenseRegistered = !String.IsNullOrEmpty(activationKeyFound);
                if (licenseRegistered)
                {
                    // Caches the stored license data in the shared fields and passes the stored
                    // versions to the validator, so that later validation compares against what
                    // the database holds.
                    activationKey = activationKeyFound;
                    computerKey = computerKeyFound;
                    computerID = computerIDFound;
                    majorVersion = majorVersionFound;
                    minorVersion = minorVersionFound;
                    licenseValidator.MajorVersion = majorVersion;
                    licenseValidator.MinorVersion = minorVersion;
                }

                if (registerDb)
                {
                    // Writes two attributes onto the same node path: one holds the path run
                    // through EncryptString, the other the path as given. GetDbDataEx1 later reads
                    // both back to check which database the data belongs to.
                    var dbList = new List<LockMetadata>(2);
                    dbList.Add(new LockMetadata(StringResources.GetString(13548), StringResources.GetString(13456), EncryptString(dbPath)));
                    dbList.Add(new LockMetadata(StringResources.GetString(13548), StringResources.GetString(13463), dbPath));
                    // RegisterDb returns true unless it throws, and a throw is caught below.
                    success = RegisterDb(_nodeName, dbList);
                }
                else
                    success = true;

                // The user count is refreshed only after a successful registration, or when
                // registration was not requested.
                if (success)
                    UpdateLicenseUsersCount();
            }
            catch (System.Exception ex)
            {
                errrorMessage = ExceptionFormatter.GetMessageText(ex);
                DiagnosticLog.Write(1, 10, StringResources.GetString(13442), ExceptionFormatter.GetMessageText(ex));
            }
            return success;
        }

        /// <summary>
        /// Register a floating license as being used.
        /// </summary>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <returns></returns>
        public override bool RegisterLicense(string activationKey,
                                             string computerKey, string computerID)
        {
            // Stores the license triple plus the product's major and minor version from the static
            // settings, not from the validator. The list starts with capacity 3 and grows to hold
            // all five pairs.
            bool ret = true;
            var licList = new List<NameValuePair>(3);
            licList.Add(new NameValuePair(StringResources.GetString(14275), activationKey));
            licList.Add(new NameValuePair(StringResources.GetString(14268), computerKey));
            licList.Add(new NameValuePair(StringResources.GetString(14248), computerID));
            licList.Add(new NameValuePair(StringResources.GetString(14243), QlmLicenseSettings.ProductMajorVersion.ToString()));
            licList.Add(new NameValuePair(StringResources.GetString(14004), QlmLicenseSettings.ProductMinorVersion.ToString()));
            // AddNode returns true or throws. There is no catch here, so an exception leaves this
            // method before the backup is refreshed. If the node path is missing, nothing is
            // saved, yet true is still returned.
            ret &= AddNode(_nodeName, StringResources.GetString(13827), licList);

            // The backup is rewritten after each license change, so that RestoreDb can bring the
            // database back with the new license data.
            CreateDbBackup();

            return ret;
        }

        /// <summary>
        /// Unregisters a floating license.
        /// </summary>
        /// <returns></returns>
        public override bool UnregisterLicense()
        {
            // Clears the stored license data by writing empty strings to eight attributes rather
            // than deleting them. Readers such as GetDbDataEx1 then see empty values, which count
            // as "no license".
            bool ret = true;
            var licList = new List<NameValuePair>(3);
            licList.Add(new NameValuePair(StringResources.GetString(12783), String.Empty));
            licList.Add(new NameValuePair(StringResources.GetString(12628), String.Empty));
            licList.Add(new NameValuePair(StringResources.GetString(10363), String.Empty));
            licList.Add(new NameValuePair(StringResources.GetString(10774), String.Empty));
            licList.Add(new NameValuePair(StringResources.GetString(10765), String.Empty));
            licList.Add(new NameValuePair(StringResources.GetString(10808), String.Empty));
            licList.Add(new NameValuePair(StringResources.GetString(10802), String.Empty));
            licList.Add(new NameValuePair(StringResources.GetString(10799), String.Empty));
            ret &= AddNode(_nodeName, StringResources.GetString(9692), licList);

            CreateDbBackup();

            return ret;
        }

        /// <summary>
        /// Copies the database to its backup file, without the activated applications.
        /// </summary>
        private void CreateDbBackup()
        {
            // The backup sits beside the database, named by appending a suffix to dbPath.
            string backupPath = dbPath + StringResources.GetString(9664);
            if (File.Exists(backupPath))
            {
                try
                {
                    // The old backup is deleted first because File.Copy without the overwrite flag
                    // throws if the target already exists. A failed delete is only logged, so the
                    // copy below will then fail and be logged too.
                    File.Delete(backupPath);
                }
                catch (System.Exception ex0)
                {
                    DiagnosticLog.Write(1, 15, StringResources.GetString(9669), ExceptionFormatter.GetMessageText(ex0));
                }
            }

            try
            {
                File.Copy(dbPath, backupPath);
                XmlDocument doc = LoadDbFile(backupPath);
                // Clears the activated-apps node in the copy. XmlNode.RemoveAll drops both its
                // children and its attributes, so a restore from this backup starts with no seats
                // in use.
                XmlNode activatedApps = doc.SelectSingleNode(StringResources.GetString(9559));
                if (activatedApps != null)
                {
                    activatedApps.RemoveAll();
                    doc.Save(backupPath);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 20, StringResources.GetString(9669), ExceptionFormatter.GetMessageText(ex));
            }
        }

        /// <summary>
        /// Activates a floating license. If succssful then <see cref="QlmActivationStatus.Activated"/> is returned else if 
        /// there are no more licenses then <see cref="QlmActivationStatus.NoMoreLicenses"/> is returned. Pass in the same application node 
        /// name when releasing the license.
        /// </summary>
        /// <returns></returns>
        public override QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            // Steps are ordered: database check, license validation, existing-entry check, pruning
            // of expired seats, then insertion. Exceptions from the pruning and insertion helpers
            // are not caught here and reach the caller.
            message = string.Empty;
            // Besides checking the database, this refreshes the cached activation key, computer
            // key and computer ID fields. ValidateLicense reads those fields on the next line.
            var activateStatus = IsDatabaseValidAndLicenseRegistered(out message);
            if (activateStatus != QlmActivationStatus.DbValid)
                return activateStatus;

            int floatingLicensesExpectedCount;
            int currentFloatingLicenseCount;
            if (!ValidateLicense(out floatingLicensesExpectedCount, out currentFloatingLicenseCount, out message))
                return QlmActivationStatus.InvalidLicense;

            //Is this node already registered
            NodeInfo qlmLaunch;
            int activatedCount;
            // Passing true makes GetApplicationDataAux walk every entry, so activatedCount is the
            // full seat count even when the node is found. When the node is not found, the walk
            // covers all entries either way.
            if (GetApplicationData(nodeName, true, out qlmLaunch, out activatedCount))
            {
                activateStatus = QlmActivationStatus.AlreadyActivated;
                message = String.Format(Strings.strAlreadyActivated, nodeName);
                int days = 0;
                // A node that is already activated and whose offline period has run out is
                // switched back online. SetOfflineModeEx updates the entry named by _nodeName, not
                // by the nodeName argument.
                if (qlmLaunch.IsOffline)
                {
                    string expiryMessage;
                    if (IsExpiredInUTC(qlmLaunch.ReleaseDate, qlmLaunch.OfflineDuration, out days, out expiryMessage))
                    {
                        string offlineMessage;
                        // A duration of -1 is below any non-negative maximum, so SetOfflineModeEx
                        // keeps it as given.
                        SetOfflineModeEx(false, -1, out offlineMessage);
                    }
                }
            }
            else
            {
                int removedCount = 0;
                // Expired seats are pruned only when the pool looks full, so routine activations
                // skip the extra database scan.
                if (activatedCount >= floatingLicensesExpectedCount)
                    removedCount = RemoveExpiredApps();

                // Example: 5 licenses and 5 entries. If RemoveExpiredApps frees 2, then 5 - 2 = 3
                // < 5 and the node is added. If it frees none it returns -1, so 5 - (-1) = 6 >= 5
                // and NoMoreLicenses is returned. The message reports the count from before
                // pruning.
                if (activatedCount - removedCount >= floatingLicensesExpectedCount)
                {
                    message = String.Format(Strings.strQlmFloatingLicenceMgr_030, activatedCount);
                    activateStatus = QlmActivationStatus.NoMoreLicenses;
                }
                else if (AddActivatedApp(nodeName))
                {
                    message = String.Format(Strings.strActivated, nodeName);
                    activateStatus = QlmActivationStatus.Activated;
                }
                else
                {
                    activateStatus = QlmActivationStatus.FailedToActivate;
                }
            }
            return activateStatus;
        }

        /// <summary>
        /// Releases the floating license for the given node name.
        /// This means that licenses can be used elsewhere.
        /// </summary>
        /// <param name="nodeName">save name passed into <see cref="ActivateFloatingLicense(string,out string)"/></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public override bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            // Failures are reported through the message and a false result. Exceptions from the
            // removal are caught and their text is added to the not-released message.
            bool success = false;
            message = String.Empty;

            try
            {
                bool wasOffline;
                String offlineMessage;
                // Release is refused while this instance's own node (_nodeName) is offline,
                // whichever nodeName is being released, so an offline seat keeps its entry.
                if (IsOffline(out wasOffline, out offlineMessage))
                {
                    message = Strings.strNodeIsOffline;
                    return false;
                }

                //now release it.
                if (RemoveActivatedApp(nodeName))
                {
                    message = String.Format(Strings.strLicenseReleased, nodeName);
                    success = true;
                }
                else
                {
                    message = String.Format(Strings.strQlmFloatingLicenceMgr_040, nodeName);
                }
            }
            catch (System.Exception ex)
            {
                message = String.Format(Strings.strQlmFloatingLicenceMgr_040, nodeName) +
                          ExceptionFormatter.GetMessageText(ex);
            }

            return success;
        }

        /// <summary>
        /// Verify that the client Activation key has been activated.
        /// This method does not change the date time of the client.
        /// </summary>
        /// <returns>the activation status of the node</returns>
        public override QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            // A read-only check. Passing false to IsAppActivated stops the scan at the first
            // match, and nothing in the database is written.
            message = String.Empty;

            QlmActivationStatus status = IsDatabaseValidAndLicenseRegistered(out message);

            if (status != QlmActivationStatus.DbValid)
                return status;

            int count;
            // IsAppActivated retries on errors and returns false once all retries fail, so a
            // database that stays unreadable is reported as NotActivated.
            if (IsAppActivated(nodeName, false, out count))
            {
                status = QlmActivationStatus.AlreadyActivated;
                message = String.Format(Strings.strAlreadyActivated, nodeName);
            }
            else
            {
                status = QlmActivationStatus.NotActivated;
                message = String.Format(Strings.strNotActivated, nodeName);
            }
            return status;
        }

        /// <summary>
        /// Returns the number of registered nodes in the floating license database. This will be the number
        /// of current licensed users utilizing the product (activated via floating)
        /// </summary>
        /// <returns></returns>
        public override int GetNumberOfRegisteredNodes()
        {
            // Counts the non-empty ';'-separated pieces of the list built by ReadActivatedApps.
            // "a=1;b=2;" gives 2. If every read attempt fails, the list is empty and the result is
            // 0.
            string activatedNodes = GetActivatedAppsList();
            string[] list = activatedNodes.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            if (list != null)
                return list.Length;
            return -1;
        }

        /// <summary>
        /// Returns the activated licenses
        /// </summary>
        /// <returns></returns>
        public override string GetActivatedLicenses(out string message)
        {
            message = String.Empty;
            try
            {
                // GetDbDocument restores or recreates the file when it cannot load it, so a null
                // document here means even that fallback produced nothing.
                XmlDocument xmlDocument = GetDbDocument();
                if (xmlDocument != null)
                {
                    XmlNode node = xmlDocument.SelectSingleNode(StringResources.GetString(9470));
                    // A database without the selected node returns an empty string with an empty
                    // message, which sets it apart from the unreadable-file case below.
                    if (node is null)
                        return String.Empty;

                    return node.OuterXml;
                }
                message = String.Format(Strings.strQlmFloatingLicenceMgr_085, dbPath);
            }
            catch (Exception ex)
            {
                message = ExceptionFormatter.GetMessageText(ex);
                DiagnosticLog.Write(1, 210, StringResources.GetString(9366),
                                String.Format(StringResources.GetString(9406), ExceptionFormatter.GetMessageText(ex)));
            }
            return String.Empty;
        }

        /// <summary>
        /// Returns true if the database file is valid
        /// </summary>
        /// <returns></returns>
        public override bool IsDbFileValid(string dbFile)
        {
            // Only the file name is compared, case-insensitively, against the expected database
            // file name. The directory and the contents are not examined.
            return String.Compare(Path.GetFileName(dbFile), StringResources.GetString(10204), true) == 0;
        }

        /// <summary>
        /// This method returns a boolean value telling if the node is in offline mode or not.
        /// It also returns a boolean stating if the node has gone offline.
        /// </summary>
        /// <param name="wasOffline"></param>
        /// <returns></returns>
        public override bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            // This looks only at this instance's node (_nodeName). An exception is logged and
            // reported as online (false), with wasOffline left false.
            NodeInfo nodeInfo;
            int count;
            int days;
            bool offline = false;
            wasOffline = false;
            errorMessage = String.Empty;

            try
            {
                DiagnosticLog.Write(4, 100, StringResources.GetString(10177), String.Format(StringResources.GetString(10231), _nodeName));
                // Passing false stops the scan at the node's entry, so count is that entry's
                // 1-based position, not the total.
                if (GetApplicationData(_nodeName, false, out nodeInfo, out count))
                {
                    DiagnosticLog.Write(4, 120, StringResources.GetString(10177), String.Format(StringResources.GetString(10170), _nodeName, count));
                    if (nodeInfo.IsOffline)
                    {
                        // The node counts as offline only while its offline period has not yet
                        // expired. IsExpiredInUTC works from the stored release date and duration.
                        offline = !IsExpiredInUTC(nodeInfo.ReleaseDate, nodeInfo.OfflineDuration, out days, out errorMessage);
                        DiagnosticLog.Write(4, 125, StringResources.GetString(10177), String.Format(StringResources.GetString(22906), _nodeName, days));
                        if (!offline)
                        {
                            string offlineMessage;
                            // An offline period that has run out is cleared on the spot, so the
                            // next check finds the node online without a separate call.
                            SetOfflineModeEx(false, -1, out offlineMessage);
                        }
                    }
                    else
                    {
                        DiagnosticLog.Write(4, 130, StringResources.GetString(10177), String.Format(StringResources.GetString(22698), _nodeName));
                    }
                }
                else
                {
                    DiagnosticLog.Write(4, 135, StringResources.GetString(10177), String.Format(StringResources.GetString(22654), _nodeName));
                    // When the node has no entry, the inherited CheckOfflineStatus decides. Only
                    // this path sets wasOffline.
                    if (CheckOfflineStatus(out wasOffline, out errorMessage))
                    {
                        DiagnosticLog.Write(4, 140, StringResources.GetString(10177), String.Format(StringResources.GetString(22534), _nodeName));
                        offline = true;
                    }
                    else
                    {
                        DiagnosticLog.Write(1, 145, StringResources.GetString(10177), String.Format(StringResources.GetString(22698), _nodeName));
                    }
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 150, StringResources.GetString(10177), String.Format(StringResources.GetString(22571), _nodeName, ExceptionFormatter.GetMessageText(ex)));
            }
            return offline;
        }

        /// <summary>
        /// Places the node in offline mode for the maximum offline duration of the license.
        /// </summary>
        /// <param name="offline">true or false</param>
        public override bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Asks for the longest offline period the license allows. SetOfflineModeEx applies the
            // same cap again.
            return SetOfflineModeEx(offline, QlmLicense.GetMaximumOfflineDuration(licenseValidator.QlmLicenseObject), out errorMessage);
        }

        public override bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool success = false;
            errorMessage = String.Empty;

            try
            {
                // Caps the request at the license maximum: with a maximum of 72 and a request of
                // 100, 72 is stored. RemoveExpiredApps compares this value with elapsed hours, so
                // it is a number of hours.
                if (offlineDuration > QlmLicense.GetMaximumOfflineDuration(licenseValidator.QlmLicenseObject))
                    offlineDuration = QlmLicense.GetMaximumOfflineDuration(licenseValidator.QlmLicenseObject);

                // The inherited UpdateOfflineMode must succeed before this node's entry is
                // touched. Otherwise success stays false and its error message is returned.
                if (UpdateOfflineMode(offline, offlineDuration, out errorMessage))
                {
                    var floatingDetails = new List<NameValuePair>(3);
                    // The flag, a UTC timestamp in invariant-culture form and the duration are
                    // each stored run through EncryptLocalData, so readers have to decode them
                    // through DecryptLocalData when the database is encrypted.
                    floatingDetails.Add(new NameValuePair(StringResources.GetString(20484), EncryptLocalData(offline.ToString())));
                    floatingDetails.Add(new NameValuePair(StringResources.GetString(23123), EncryptLocalData(DateTime.UtcNow.ToString(StringResources.GetString(20590), CultureInfo.InvariantCulture))));
                    floatingDetails.Add(new NameValuePair(StringResources.GetString(23190), EncryptLocalData(offlineDuration.ToString())));
                    // UpdateAppInfo returns true even when no entry matches _nodeName, so success
                    // only means the write path did not throw.
                    success = UpdateAppInfo(_nodeName, floatingDetails);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception text is appended to whatever UpdateOfflineMode already reported.
                errorMessage = errorMessage + ExceptionFormatter.GetMessageText(ex);
            }
            return success;
        }

        /// <summary>
        /// Gets the floating node data for the node.
        /// </summary>
        /// <returns></returns>
        public override bool GetUserData1(out string userData1, out string errorMessage)
        {
            // Reads UserData1 from one fixed database-level node, not from this node's entry. A
            // missing node gives false with an empty message.
            bool success = false;
            userData1 = String.Empty;
            errorMessage = String.Empty;

            try
            {
                XmlDocument doc = GetDbDocument();
                if (doc is null)
                {
                    errorMessage = String.Format(Strings.strQlmFloatingLicenceMgr_015, dbPath);
                    return false;
                }

                XmlNode actNode = doc.SelectSingleNode(StringResources.GetString(18920));
                if (actNode != null)
                {
                    try
                    {
                        // Decoding failures are caught here and returned as false with a message.
                        // Failures while loading the document are logged and rethrown by the outer
                        // catch.
                        string key = GetAttributeValue(actNode, StringResources.GetString(18835));

                        userData1 = DecryptUserData1(key);
                        success = true;
                    }
                    catch (System.Exception ex)
                    {
                        errorMessage = String.Format(Strings.strQlmFloatingLicenceMgr_050, dbPath
                            , ExceptionFormatter.GetMessageText(ex));
                        DiagnosticLog.Write(1, 60, StringResources.GetString(18819), errorMessage);
                    }
                }
            }
            catch (System.Exception ex)
            {
                errorMessage = String.Format(Strings.strQlmFloatingLicenceMgr_055, dbPath, ExceptionFormatter.GetMessageText(ex));
                DiagnosticLog.Write(1, 5, StringResources.GetString(18819), errorMessage);
                throw;
            }
            return success;
        }

        /// <summary>
        /// Sets the UserData1 string in the database.
        /// </summary>
        /// <param name="userData1"></param>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool SetUserData1(string userData1, out string errorMsg)
        {
            bool success = false;
            errorMsg = String.Empty;
            try
            {
                // The value is encrypted before storage, so GetUserData1 has to decrypt it through
                // DecryptUserData1.
                userData1 = EncryptUserData1(userData1);

                var floatingDetails = new List<NameValuePair>(1);
                floatingDetails.Add(new NameValuePair(StringResources.GetString(18794), userData1));
                // Writes to a fixed node path, locked under _nodeName. If that path is missing,
                // AddNode saves nothing but still returns true.
                success = AddNode(_nodeName, StringResources.GetString(18718), floatingDetails);
            }
            catch (System.Exception ex)
            {
                errorMsg = ExceptionFormatter.GetMessageText(ex);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Gets the floating node data for a node.
        /// </summary>
        /// <returns></returns>
        public override bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMessage)
        {
            NodeInfo nodeInfo;
            int count;
            errorMessage = String.Empty;
            userData1 = String.Empty;

            // Calls the helper without a retry wrapper. Exceptions propagate to the caller,
            // errorMessage stays empty, and an unknown node gives false.
            if (GetApplicationDataAux(nodeName, false, out nodeInfo, out count))
            {
                userData1 = nodeInfo.UserData1;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the UserData1 string in the database for the node.
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="userData1"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public override bool SetUserData1PerNode(string nodeName, string userData1, out string errorMessage)
        {
            bool success = false;
            errorMessage = String.Empty;
            try
            {
                // Stored encrypted. GetApplicationDataAux decodes it through DecryptUserData1 when
                // building NodeInfo.
                userData1 = EncryptUserData1(userData1);

                List<NameValuePair> floatingDetails = new List<NameValuePair>(3);
                floatingDetails.Add(new NameValuePair(StringResources.GetString(18645), userData1));
                // Updates only the first entry whose name matches case-insensitively. An unknown
                // node still yields true.
                success = UpdateAppInfo(nodeName, floatingDetails);
            }
            catch (System.Exception ex)
            {
                errorMessage = errorMessage + ExceptionFormatter.GetMessageText(ex);
            }
            return success;
        }

        private void CalculateComputerName()
        {
            // Resets computerName to the machine name, then lets the license object set its own
            // computer name, passing an empty string.
            computerName = Environment.MachineName;
            if (licenseValidator.QlmLicenseObject != null)
            {
                Util.ConfigureComputerName(licenseValidator.QlmLicenseObject, string.Empty);
            }
        }

        /// <summary>
        /// Maps the stored database data to a status. Only DbValid lets activation continue.
        /// Exceptions thrown by GetDbData propagate out of this method.
        /// </summary>
        private QlmActivationStatus IsDatabaseValidAndLicenseRegistered(out string message)
        {
            QlmActivationStatus validateStatus = QlmActivationStatus.Undefined;
            message = String.Empty;

            string dbPathInDb;
            string dbDecryptedPathInDb;

            // The out arguments are the shared fields, so this call refreshes the cached license
            // data that ValidateLicense and CreateFloatingLicenseFile use.
            if (GetDbData(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out message))
            {
                // The stored path, decoded with the current path as its key, must equal dbPath
                // ignoring case. A database file copied to a new location therefore fails this
                // test.
                if (String.Compare(dbPathInDb, dbPath, true) == 0)
                {
                    if (File.Exists(dbPath))
                        return QlmActivationStatus.DbValid;

                    message = String.Format(Strings.strQlmFloatingLicenceMgr_085, dbPath);
                    return QlmActivationStatus.DbNotFound;
                }

                // When the paths differ, an empty stored key is reported as "no license" rather
                // than as a mismatch.
                if (String.IsNullOrEmpty(activationKey))
                {
                    validateStatus = QlmActivationStatus.DbNoLicense;
                    message = String.Format(Strings.strNoLicense);
                }
                else
                {
                    validateStatus = QlmActivationStatus.DbPathMismatch;
                    message = String.Format(Strings.strQlmFloatingLicenceMgr_035, dbDecryptedPathInDb, dbPath);
                }
            }
            else
            {
                //the floating DB file may not be found.
                message += String.Format(Strings.strDbDataNotFound, dbPath);

                if (String.IsNullOrEmpty(dbPathInDb))
                    return QlmActivationStatus.DbNotFound;

                if (String.IsNullOrEmpty(activationKey) || String.IsNullOrEmpty(computerID) || String.IsNullOrEmpty(computerKey))
                    return QlmActivationStatus.DbNoLicense;

                validateStatus = QlmActivationStatus.Undefined;
            }

            return validateStatus;
        }

        /// <summary>
        /// This method validates the license stored in the database.
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public override bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            bool success = false;
            errorMsg = String.Empty;
            totalNumLicenses = -1;
            numActiveLicenses = -1;

            // Rejects only when both cached keys are empty. If just one is empty, the decision is
            // left to the validator. The outputs stay -1 whenever validation fails.
            if (String.IsNullOrEmpty(activationKey) && String.IsNullOrEmpty(computerKey))
            {
                errorMsg = String.Format(Strings.strNoLicense);
                return false;
            }

            bool valid;
            // The counts come from the license's NumberOfLicenses and the current entries.
            // CountActivatedApps returns 0 when it cannot read the file.
            if (licenseValidator.ValidateLicense(activationKey, computerKey, computerID, out valid, out errorMsg))
            {
                totalNumLicenses = licenseValidator.QlmLicenseObject.NumberOfLicenses;
                numActiveLicenses = CountActivatedApps();
                success = true;
            }

            return success;
        }

        private XmlDocument GetDbDocument()
        {
            XmlDocument doc = null;
            // A missing file is restored from backup or recreated first, so the loop below has
            // something to load.
            if (!File.Exists(dbPath))
                doc = RestoreDb();

            // Up to DbRetryCount attempts, sleeping DbRetryDelay after each failure, including the
            // last. With 3 retries, a file that stays unreadable costs three delays before the
            // locked attempt.
            for (int i = 0; i < DbRetryCount; i++)
            {
                try
                {
                    doc = LoadDbFile(dbPath);
                    if (doc != null)
                        break;
                    Thread.Sleep(DbRetryDelay);
                }
                catch
                {
                    Thread.Sleep(DbRetryDelay);
                }
            }

            if (doc is null)
            {
                // The last try happens under the lock, so no other node is writing. If that load
                // also fails, the database is rebuilt from backup or from scratch.
                using (new LockFileHandle(lockFilePath, _nodeName))
                {
                    doc = LoadDbFile(dbPath);
                    if (doc is null)
                        doc = RestoreDb();
                }
            }
            return doc;
        }

        private XmlDocument LoadDbFile(string dbFile)
        {
            XmlDocument doc = null;
            try
            {
                // FileShare.ReadWrite allows the read while another process has the file open for
                // writing. The loop handles Read returning fewer bytes than asked for.
                using (FileStream fs = new FileStream(dbFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    byte[] filecontents = new byte[fs.Length];
                    int fileSize = (int) fs.Length;
                    int bytesRead = 0;
                    int bytesCount = 0;
                    while (fileSize > 0)
                    {
                        bytesCount = fs.Read(filecontents, bytesRead, fileSize);
                        // A zero-byte read means the file shrank after its length was taken. The
                        // leftover zero bytes in the buffer make the parse below fail, which
                        // returns null and lets GetDbDocument retry.
                        if (bytesCount <= 0)
                            break;
                        bytesRead += bytesCount;
                        fileSize -= bytesCount;
                    }

                    using (MemoryStream ms = new MemoryStream(filecontents))
                    {
                        doc = new XmlDocument();
                        // Parsing from an in-memory snapshot means the document reflects the bytes
                        // read, not later changes to the file. Any error is logged and turned into
                        // null.
                        doc.Load(ms);
                    }
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 25, StringResources.GetString(18583), ExceptionFormatter.GetMessageText(ex));
                doc = null;
            }
            return doc;
        }

        private void SaveElement(XmlDocument doc, XmlNode e, string name, string val)
        {
            try
            {
                XmlAttribute att;
                // Adds or replaces the named attribute on the given element. Errors are logged and
                // swallowed, so a failed attribute is left out silently.
                att = doc.CreateAttribute(name);
                att.Value = val;
                e.Attributes.Append(att);
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 30, StringResources.GetString(18526), ExceptionFormatter.GetMessageText(ex));
            }
        }

        /// <summary>
        /// Encrypts a string with a key derived from the string itself.
        /// </summary>
        private string EncryptString(string str)
        {
            string ret = String.Empty;
            try
            {
                // The plaintext is part of the key (str + EncryptKey), so decrypting requires
                // knowing the expected plaintext in advance. DecryptString takes that expected
                // value as its salt.
                str = StringConverter2.ToSafeString(str);

                if (licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                {
                    ret = Util.EncryptString(str, str + EncryptKey, EncodingProvider2.GetEncoding());
                }
                else
                {
                    // Without database encryption, the value is stored as plain text. An exception
                    // returns an empty string.
                    ret = str;
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 35, StringResources.GetString(18132), ExceptionFormatter.GetMessageText(ex));
            }
            return ret;
        }

        /// <summary>
        /// Decrypts a string that was encrypted by <see cref="EncryptString"/>, using the expected value as salt.
        /// </summary>
        private string DecryptString(string data, string salt)
        {
            // With encryption on, data only decodes correctly when salt equals the original
            // plaintext. GetDbDataEx1 passes the current dbPath, so the stored path only decodes
            // back to itself when the database has not moved.
            salt = StringConverter2.ToSafeString(salt);
            try
            {
                if (licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                    return Util.DecryptString(data, salt + EncryptKey, EncodingProvider2.GetEncoding());
                return data;
            }
            catch
            {
            }
            return data;
        }

        /// <summary>
        /// Per-entry values use EncryptKey alone as the key, so they can be decoded without knowing
        /// the plaintext.
        /// </summary>
        private string EncryptLocalData(string data)
        {
            if (licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                return Util.EncryptString(data, EncryptKey, EncodingProvider2.GetEncoding());
            return data;
        }

        private string DecryptLocalData(string data)
        {
            // Unlike DecryptString, this does not catch. The attribute readers below wrap it in
            // their own try blocks.
            if (licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                return Util.DecryptString(data, EncryptKey, EncodingProvider2.GetEncoding());
            return data;
        }

        /// <summary>
        /// Creates a new floating license file.
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public XmlDocument CreateFloatingLicenseFile(string file)
        {
            XmlDocument doc = new XmlDocument();

            // This public method also repoints this.dbPath to the new file. lockFilePath is not
            // changed.
            this.dbPath = file;

            XmlElement dbRootNode = doc.CreateElement(StringResources.GetString(30762));
            doc.AppendChild(dbRootNode);
            XmlElement rootActivationNode = doc.CreateElement(StringResources.GetString(30407));
            dbRootNode.AppendChild(rootActivationNode);

            // The root gets the path run through EncryptString, plus whichever cached license
            // values are present. A file created before any license is loaded therefore carries
            // only the path.
            SaveElement(doc, dbRootNode, StringResources.GetString(30730), EncryptString(dbPath));

            if (!String.IsNullOrEmpty(activationKey))
            {
                SaveElement(doc, dbRootNode, StringResources.GetString(30355), activationKey);
            }

            if (!String.IsNullOrEmpty(computerKey))
            {
                SaveElement(doc, dbRootNode, StringResources.GetString(30337), computerKey);
            }

            if (!String.IsNullOrEmpty(computerID))
            {
                SaveElement(doc, dbRootNode, StringResources.GetString(30397), computerID);
            }

            try
            {
                // Save failures are logged and rethrown. RestoreDb and GetDbDocument pass them on
                // to their callers.
                doc.Save(file);
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 40, StringResources.GetString(30376), ExceptionFormatter.GetMessageText(ex));
                throw;
            }
            return doc;
        }

        /// <summary>
        /// Restores the database from its backup, or creates a new one if there is no backup.
        /// </summary>
        private XmlDocument RestoreDb()
        {
            // If a backup exists it overwrites the database, which is then reloaded through
            // GetDbDocument. Otherwise a fresh file is created from the cached license fields.
            string backupPath = dbPath + StringResources.GetString(27782);
            XmlDocument doc = null;
            if (File.Exists(backupPath))
            {
                File.Copy(backupPath, dbPath, true);
                // This is a nested call. If the restored copy cannot be loaded either,
                // GetDbDocument calls back into RestoreDb.
                doc = GetDbDocument();
            }
            else
            {
                doc = CreateFloatingLicenseFile(dbPath);
            }
            return doc;
        }

        /// <summary>
        /// Sets an attribute of a node in the database.
        /// </summary>
        /// <param name="rootNodeName"></param>
        /// <param name="node"></param>
        /// <param name="nameValue"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        private bool AddNode(string rootNodeName, string node, string nameValue, string val)
        {
            try
            {
                // The lock is named by rootNodeName. The whole read-modify-save happens inside it,
                // so writers sharing lockFilePath do not overwrite each other's changes.
                using (new LockFileHandle(lockFilePath, rootNodeName))
                {
                    XmlDocument doc = GetDbDocument();
                    if (doc == null)
                        throw new QlmLicenseLibException(StringResources.GetString(28638));

                    XmlNode rootNode = doc.SelectSingleNode(node);
                    if (rootNode != null)
                    {
                        XmlAttribute attrib = null;
                        try
                        {
                            // Sets the attribute if it exists or appends it if not, so calling
                            // this twice leaves one attribute holding the last value.
                            attrib = rootNode.Attributes[nameValue];
                            if (attrib == null) // add the attribute in
                            {
                                attrib = doc.CreateAttribute(nameValue);
                                rootNode.Attributes.Append(attrib);
                            }
                        }
                        catch
                        {
                            attrib = doc.CreateAttribute(nameValue);
                            rootNode.Attributes.Append(attrib);
                        }

                        if (attrib != null)
                            attrib.Value = val;
                    }
                    else
                    {
                        doc.RemoveAll();
                        string elementName = ProcessNames.GetName(node);
                        XmlElement element = doc.CreateElement(elementName);
                        XmlAttribute attribute = doc.CreateAttribute(nameValue);
                        attribute.Value = val;
                        element.Attributes.Append(attribute);
                    }

                    doc.Save(dbPath);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 45, StringResources.GetString(26407), ExceptionFormatter.GetMessageText(ex));
                // Failures are logged and rethrown, so callers receive true or an exception.
                throw;
            }
            return true;
        }

        private bool RegisterDb(string rootNodeName, List<LockMetadata> dbList)
        {
            try
            {
                // Every entry's machineName is used as an XPath to a node, userName as the
                // attribute name and token as its value. The document is saved once after all
                // entries are applied.
                using (new LockFileHandle(lockFilePath, rootNodeName))
                {
                    XmlDocument doc = GetDbDocument();
                    string currentNodePath = String.Empty;
                    XmlNode rootNode = null;

                    foreach (LockMetadata entry in dbList)
                    {
                        if (String.Compare(entry.machineName, currentNodePath) != 0)
                            rootNode = doc.SelectSingleNode(entry.machineName);

                        if (rootNode != null)
                        {
                            XmlAttribute attrib = null;
                            try
                            {
                                // Same set-or-append logic as AddNode, so registering again
                                // updates the existing attributes instead of duplicating them.
                                attrib = rootNode.Attributes[entry.userName];
                                if (attrib is null) // add the attribute in
                                {
                                    attrib = doc.CreateAttribute(entry.userName);
                                    rootNode.Attributes.Append(attrib);
                                }
                            }
                            catch
                            {
                                attrib = doc.CreateAttribute(entry.userName);
                                rootNode.Attributes.Append(attrib);
                            }

                            if (attrib != null)
                                attrib.Value = entry.token;
                        }
                        else
                        {
                            doc.RemoveAll();
                            string elementName = ProcessNames.GetName(entry.machineName);
                            XmlElement element = doc.CreateElement(elementName);
                            XmlAttribute attribute = doc.CreateAttribute(entry.userName);
                            attribute.Value = entry.token;
                            element.Attributes.Append(attribute);
                        }
                    }

                    doc.Save(dbPath);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 50, StringResources.GetString(26214), ExceptionFormatter.GetMessageText(ex));
                throw;
            }

            return true;
        }

        /// <summary>
        /// Sets the given attributes of a node in the database.
        /// </summary>
        private bool AddNode(string rootNodeName, string nodePath, List<NameValuePair> dbList)
        {
            try
            {
                using (new LockFileHandle(lockFilePath, rootNodeName))
                {
                    XmlDocument doc = GetDbDocument();
                    // The XPath is resolved once. All pairs go onto that node and the file is
                    // saved once. If the node is missing, nothing is written, yet true is
                    // returned.
                    XmlNode rootNode = doc.SelectSingleNode(nodePath);
                    if (rootNode != null)
                    {
                        foreach (NameValuePair pair in dbList)
                        {
                            XmlAttribute attrib = null;
                            try
                            {
                                // The XmlAttributeCollection indexer returns null for a missing
                                // name, which triggers the append.
                                attrib = rootNode.Attributes[pair.Name];
                                if (attrib is null) // add the attribute in
                                {
                                    attrib = doc.CreateAttribute(pair.Name);
                                    rootNode.Attributes.Append(attrib);
                                }
                            }
                            catch
                            {
                                attrib = doc.CreateAttribute(pair.Name);
                                rootNode.Attributes.Append(attrib);
                            }

                            if (attrib != null)
                                attrib.Value = pair.Value;
                        }

                        doc.Save(dbPath);
                    }
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 55, StringResources.GetString(24887), ExceptionFormatter.GetMessageText(ex));
                throw;
            }

            return true;
        }

        private bool UpdateAppInfo(string name, List<NameValuePair> dbList)
        {
            try
            {
                // The lock is named by the entry's name. Only the first entry whose name attribute
                // matches case-insensitively is updated, then the loop stops.
                using (new LockFileHandle(lockFilePath, name))
                {
                    XmlDocument doc = GetDbDocument();
                    foreach (XmlNode node in doc.SelectNodes(StringResources.GetString(24653)))
                    {
                        if (node == null)
                            continue;

                        XmlAttribute nameAttribute = node.Attributes[StringResources.GetString(25419)];
                        if (String.Compare(name, nameAttribute.Value, true) == 0)
                        {
                            foreach (NameValuePair pair in dbList)
                            {
                                XmlAttribute attrib = null;
                                try
                                {
                                    attrib = node.Attributes[pair.Name];
                                    if (attrib is null) // add the attribute in
                                    {
                                        attrib = doc.CreateAttribute(pair.Name);
                                        node.Attributes.Append(attrib);
                                    }
                                }
                                catch
                                {
                                    attrib = doc.CreateAttribute(pair.Name);
                                    node.Attributes.Append(attrib);
                                }

                                if (attrib != null)
                                    attrib.Value = pair.Value;
                            }

                            // The save happens only when an entry matched. With no match, the file
                            // is left untouched and true is still returned.
                            doc.Save(dbPath);
                            break;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 95, StringResources.GetString(25408), ExceptionFormatter.GetMessageText(ex));
                throw;
            }
            return true;
        }

        /// <summary>
        /// This method returns information about the database that is stored in the floating database.
        /// </summary>
        /// <param name="dbPathInDb"> stored within the database and returned unencrypted.</param>
        /// <param name="dbDecryptedPathInDb"></param>
        /// <param name="activationKey">Will be either an activation key or empty.</param>
        /// <param name="computerKey">computerKey for the activationKey, or empty.</param>
        /// <param name="computerID">computer the activation key was obtained for, else empty.</param>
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
            // Delegates to GetDbDataEx1 and drops its two version outputs.
            return GetDbDataEx1(out dbPathInDb, out dbDecryptedPathInDb, out activationKey, out computerKey, out computerID, out _, out _, out errorMessage);
        }

        /// <summary>
        /// This method returns information that is saved in the database.
        /// </summary>
        /// <param name="dbPathInDb"></param>
        /// <param name="dbDecryptedPathInDb"></param>
        /// <param name="activationKey"></param>
        /// <param name="computerKey"></param>
        /// <param name="computerID"></param>
        /// <param name="majorVersion"></param>
        /// <param name="minorVersion"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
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
            bool success = false;
            errorMessage = String.Empty;

            try {
                // All outputs are cleared first: strings become empty and versions become -1.
                // Every early return therefore hands back known values.
                dbPathInDb = String.Empty;
                dbDecryptedPathInDb = String.Empty;
                activationKey = String.Empty;
                computerKey = String.Empty;
                computerID = String.Empty;
                majorVersion = -1;
                minorVersion = -1;
                if (String.IsNullOrEmpty(dbPath))
                {
                    // An unset path fails before any file access, as it will when InitializeDb has
                    // not run yet.
                    errorMessage = Strings.strQlmFloatingLicenceMgr_045;
                    return false;
                }

                if (!File.Exists(dbPath))
                {
                    errorMessage = String.Format(Strings.strQlmFloatingLicenceMgr_045, dbPath);
                    return false;
                }

                XmlDocument doc = GetDbDocument();
                if (doc is null)
                {
                    errorMessage = String.Format(Strings.strQlmFloatingLicenceMgr_015, dbPath);
                    return false;
                }

                // A missing root node gives false with an empty message. Callers such as
                // IsDatabaseValidAndLicenseRegistered then rely on the cleared outputs.
                XmlNode rootNode = doc.SelectSingleNode(StringResources.GetString(25244));
                if (rootNode != null)
                    try
                    {
                        dbDecryptedPathInDb = GetAttributeValue(rootNode, StringResources.GetString(38173));
                        dbPathInDb = GetAttributeValue(rootNode, StringResources.GetString(38061));
                        if (!String.IsNullOrEmpty(dbPathInDb))
                        {
                            // The stored path is decoded with the current dbPath as its salt, so
                            // it only comes back readable when the database has not been moved.
                            dbPathInDb = DecryptString(dbPathInDb, dbPath);
                        }
                        activationKey = GetAttributeValue(rootNode, StringResources.GetString(37916));
                        computerKey = GetAttributeValue(rootNode, StringResources.GetString(38742));
                        computerID = GetAttributeValue(rootNode, StringResources.GetString(38783));
                        // Missing or unparseable version attributes give -1, which InitializeDb
                        // passes on to the validator as is.
                        majorVersion = GetAttributeValueInt32(rootNode, StringResources.GetString(37943), -1);
                        minorVersion = GetAttributeValueInt32(rootNode, StringResources.GetString(38722), -1);
                        success = true;
                    }
                    catch (System.Exception ex)
                    {
                        // A failure while reading attributes returns false with a message. The
                        // outer catch covers load failures and rethrows them.
                        errorMessage = String.Format(Strings.strQlmFloatingLicenceMgr_050
                                                             , dbPath, ExceptionFormatter.GetMessageText(ex));

                        DiagnosticLog.Write(1, 60, StringResources.GetString(38762), errorMessage);
                    }
            }
            catch (System.Exception ex)
            {
                errorMessage = String.Format(Strings.strQlmFloatingLicenceMgr_055
                                                     , dbPath,
                                                     ExceptionFormatter.GetMessageText(ex));
                DiagnosticLog.Write(1, 5, StringResources.GetString(38762), errorMessage);
                throw;
            }
            return success;
        }

        /// <summary>
        /// Creates an application entry in the database.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool AddActivatedApp(string name)
        {
            try
            {
                // Makes sure a backup exists before the first seat is added, so RestoreDb has
                // something to restore.
                if (!File.Exists(dbPath + StringResources.GetString(38442)))
                    CreateDbBackup();

                using (new LockFileHandle(lockFilePath, name))
                {
                    int count;
                    // Checked inside the lock, so two activations of the same name cannot both add
                    // an entry. A name already present returns true without writing.
                    if (IsAppActivated(name, false, out count))
                        return true;

                    XmlDocument doc = GetDbDocument();
                    // If the activated-apps container is missing, this is null and AppendChild
                    // throws. The exception is logged and rethrown to ActivateFloatingLicense.
                    XmlNode nodeActivatedApps = doc.SelectSingleNode(StringResources.GetString(37320));
                    XmlElement nodeActivatedApp = doc.CreateElement(StringResources.GetString(37365));
                    nodeActivatedApps.AppendChild(nodeActivatedApp);
                    XmlAttribute att;
                    att = doc.CreateAttribute(StringResources.GetString(37354));
                    att.Value = name;
                    nodeActivatedApp.Attributes.Append(att);
                    att = doc.CreateAttribute(StringResources.GetString(37359));
                    // The timestamp is taken in UTC. The encrypted fields start as a fixed value
                    // and DateTime.MinValue, and SetOfflineModeEx later overwrites them when the
                    // node goes offline.
                    att.Value = DateTime.UtcNow.ToString(StringResources.GetString(37278));
                    nodeActivatedApp.Attributes.Append(att);
                    att = doc.CreateAttribute(StringResources.GetString(37305));
                    att.Value = EncryptLocalData(StringResources.GetString(37297));
                    nodeActivatedApp.Attributes.Append(att);
                    att = doc.CreateAttribute(StringResources.GetString(37303));
                    att.Value = EncryptLocalData(DateTime.MinValue.ToString(StringResources.GetString(37278), CultureInfo.InvariantCulture));
                    nodeActivatedApp.Attributes.Append(att);
                    att = doc.CreateAttribute(StringResources.GetString(37208));
                    att.Value = EncryptLocalData(StringResources.GetString(37196));
                    nodeActivatedApp.Attributes.Append(att);
                    doc.Save(dbPath);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 65, StringResources.GetString(37190), ExceptionFormatter.GetMessageText(ex));
                throw;
            }
            return true;
        }

        private bool RemoveActivatedApp(string name)
        {
            bool appRemoved = false;
            try
            {
                using (new LockFileHandle(lockFilePath, name))
                {
                    XmlDocument doc = GetDbDocument();
                    // The navigator comes from an XmlDocument, so it is editable and DeleteSelf
                    // removes the entry from the in-memory document before it is saved.
                    XPathNodeIterator apps = doc.CreateNavigator().Select(StringResources.GetString(37220));
                    while (apps.MoveNext())
                    {
                        DiagnosticLog.Write(4, 205, StringResources.GetString(35183), String.Format(StringResources.GetString(35609), name));
                        XPathNavigator app = apps.Current;
                        // Names are compared ignoring case, so releasing "NODE1" removes an entry
                        // stored as "node1".
                        if (String.Compare(app.GetAttribute(StringResources.GetString(35626), ""), name, true) != 0)
                            continue;

                        DiagnosticLog.Write(4, 210, StringResources.GetString(35183), String.Format(StringResources.GetString(35549), name));
                        app.DeleteSelf();
                        doc.Save(dbPath);
                        appRemoved = true;
                        break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 70, StringResources.GetString(35183), ExceptionFormatter.GetMessageText(ex));
                throw;
            }
            return appRemoved;
        }

        private bool RemoveActivatedApps(List<string> appNames)
        {
            bool appsRemoved = false;
            try
            {
                // Locked under this instance's node name. Deletions are applied in memory and
                // saved once at the end, and only when something was removed.
                using (new LockFileHandle(lockFilePath, _nodeName))
                {
                    XmlDocument doc = GetDbDocument();
                    XPathNavigator xn = doc.CreateNavigator();
                    XPathNodeIterator nodes = xn.Select(StringResources.GetString(34160));
                    while (nodes.MoveNext())
                    {
                        XPathNavigator node = nodes.Current;
                        string name = node.GetAttribute(StringResources.GetString(33927), "");
                        int i = 0;
                        foreach (string s in appNames)
                        {
                            if (String.Compare(name, s, true) == 0)
                            {
                                node.DeleteSelf();
                                //the iterator is no longer valid once a node has been deleted
                                nodes = xn.Select(StringResources.GetString(34160));
                                appsRemoved = true;
                                // Each matched name is taken out of the caller's list, so at most
                                // one entry per listed name is deleted, and the list is modified
                                // in place.
                                appNames.RemoveAt(i);
                                break;
                            }
                            i++;
                        }
                    }

                    if (appsRemoved)
                        doc.Save(dbPath);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 75, StringResources.GetString(33801), ExceptionFormatter.GetMessageText(ex));
                throw;
            }
            return appsRemoved;
        }

        /// <summary>
        /// Retry wrapper: up to DbRetryCount tries with DbRetryDelay between them. It returns false
        /// if every try throws, and the NodeInfo is discarded.
        /// </summary>
        private bool IsAppActivated(string name, bool updateDateNow, out int count)
        {
            NodeInfo launch;
            count = 0;
            for (int i = 0; i < DbRetryCount; i++)
            {
                try
                {
                    return GetApplicationDataAux(name, updateDateNow, out launch, out count);
                }
                catch
                {
                    Thread.Sleep(DbRetryDelay);
                }
            }
            return false;
        }

        /// <summary>
        /// Same retry wrapper as IsAppActivated, but it also returns the NodeInfo, which stays null
        /// if nothing is found or every try fails.
        /// </summary>
        private bool GetApplicationData(string name, bool updateDateNow, out NodeInfo launch, out int count)
        {
            count = 0;
            launch = null;
            for (int i = 0; i < DbRetryCount; i++)
            {
                try
                {
                    DiagnosticLog.Write(4, 115, StringResources.GetString(32828), String.Format(StringResources.GetString(33640), _nodeName));
                    return GetApplicationDataAux(name, updateDateNow, out launch, out count);
                }
                catch
                {
                    Thread.Sleep(DbRetryDelay);
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the expired activated applications and returns how many were removed, or -1 if none.
        /// </summary>
        /// <returns></returns>
        private int RemoveExpiredApps()
        {
            int removedCount = -1;
            // The offline flag on QlmLicense for this instance is cleared during the scan and put
            // back in the finally block, even when the scan throws.
            bool save = QlmLicense.isOfflineEx(this);
            QlmLicense.SetIsOfflineEx(this, false);
            try
            {
                // The entries are read into a read-only XPathDocument without taking the lock.
                // Deletion happens afterwards in RemoveActivatedApps, which takes it.
                XPathNavigator xmlNavigator = new XPathDocument(dbPath).CreateNavigator();
                var appsToRemove = new List<string>();
                XPathNodeIterator activatedApps = xmlNavigator.Select(StringResources.GetString(33592));
                while (activatedApps.MoveNext())
                {
                    XPathNavigator node = activatedApps.Current;
                    bool offline = GetAttributeValueBool(node, StringResources.GetString(33512), false, true);
                    string appName = node.GetAttribute(StringResources.GetString(33523), "");
                    bool expired = false;

                    // A session limit of -1 turns off the idle check, and only the offline check
                    // below applies.
                    if (LicenseMaximumSessionLength() != -1)
                    {
                        string lastChecked = node.GetAttribute(StringResources.GetString(33412), "");
                        if (!String.IsNullOrEmpty(lastChecked))
                        {
                            try
                            {
                                DateTime lastCheckedDate;
                                try
                                {
                                    // The timestamp is parsed with the invariant culture first,
                                    // then with the current culture (a null provider) as a
                                    // fallback.
                                    lastCheckedDate = DateTime.ParseExact(lastChecked, StringResources.GetString(48600), CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    lastCheckedDate = DateTime.ParseExact(lastChecked, StringResources.GetString(48579), null);
                                }
                                TimeSpan elapsed = DateTime.UtcNow - lastCheckedDate;
                                // Example: with a 3600-second limit and a last check two hours
                                // ago, the elapsed 7200 seconds exceed the limit and the entry is
                                // queued for removal.
                                if (elapsed.TotalSeconds > LicenseMaximumSessionLength())
                                {
                                    appsToRemove.Add(appName);
                                    expired = true;
                                }
                            }
                            catch
                            {
                                // A timestamp that cannot be parsed by either attempt counts as
                                // expired, so corrupt entries release their seat.
                                appsToRemove.Add(appName);
                                expired = true;
                            }
                        }
                    }

                    if (!expired & offline)
                    {
                        // A missing or unreadable release date becomes DateTime.MinValue, which
                        // makes the elapsed time huge and the entry expire.
                        DateTime releaseDate = GetAttributeValueDateTime(node, StringResources.GetString(48581), DateTime.MinValue, true);
                        int offlineDuration = GetAttributeValueInt(node, StringResources.GetString(48511), -1, true);
                        TimeSpan offlineTime = DateTime.UtcNow - releaseDate;
                        // Example: a duration of 24 with a release 30 hours ago gives 30 >= 24, so
                        // the seat is freed. Released 10 hours ago, it is kept.
                        if (!(offlineTime.TotalHours >= offlineDuration))
                            continue;

                        appsToRemove.Add(appName);
                        expired = true;
                    }
                }

                if (appsToRemove.Count > 0)
                {
                    // The count is the number of entries queued, taken before deletion. The result
                    // of RemoveActivatedApps is not checked.
                    removedCount = appsToRemove.Count;
                    RemoveActivatedApps(appsToRemove);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLog.Write(1, 80, StringResources.GetString(48400), ExceptionFormatter.GetMessageText(ex));
                throw;
            }
            finally
            {
                QlmLicense.SetIsOfflineEx(this, save);
            }
            return removedCount;
        }

        private bool GetApplicationDataAux(string name, bool updateDateNow, out NodeInfo launch, out int count)
        {
            bool found = false;
            count = 0;
            launch = null;
            try
            {
                // Reads a snapshot of the file without the lock. The callers' retry wrappers
                // handle read failures, since exceptions are logged and rethrown.
                XPathNodeIterator appNodes = new XPathDocument(dbPath).CreateNavigator().Select(StringResources.GetString(46409));
                while (appNodes.MoveNext())
                {
                    // count increases for every entry visited. With entries A,B,C and name B,
                    // updateDateNow false stops at B and gives 2, while true continues and gives
                    // 3.
                    count = count + 1;
                    if (found)
                        continue;

                    XPathNavigator node = appNodes.Current;
                    string appName = node.GetAttribute(StringResources.GetString(46299), "");
                    // Matching ignores case. Only the first matching entry fills NodeInfo, because
                    // later matches are skipped by the found check.
                    if (String.Compare(appName, name, true) == 0)
                    {
                        found = true;
                        launch = new NodeInfo();
                        launch.NodeName = appName;
                        // Offline flag, release date and duration are decoded through
                        // DecryptLocalData when the database is encrypted. Unreadable values fall
                        // back to false, DateTime.MinValue and -1.
                        launch.IsOffline = GetAttributeValueBool(node, StringResources.GetString(46848), false, true);
                        launch.ReleaseDate = GetAttributeValueDateTime(node, StringResources.GetString(46883), DateTime.MinValue, true);
                        launch.OfflineDuration = GetAttributeValueInt(node, StringResources.GetString(46105), -1, true);
                        // UserData1 is read without local decoding because it is stored through
                        // EncryptUserData1 and decoded through DecryptUserData1.
                        string userData1 = GetAttributeValue(node, StringResources.GetString(43914), "", false);
                        launch.UserData1 = DecryptUserData1(userData1);
                        if (!updateDateNow)
                            break;
                    }
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 85, StringResources.GetString(43965), ExceptionFormatter.GetMessageText(ex));
                throw;
            }

            return found;
        }

        private string GetActivatedAppsList()
        {
            // Retries the read up to DbRetryCount times and returns an empty string if every
            // attempt throws.
            for (int i = 0; i < DbRetryCount; i++)
            {
                try
                {
                    return ReadActivatedApps();
                }
                catch
                {
                    Thread.Sleep(DbRetryDelay);
                }
            }
            return String.Empty;
        }

        private int CountActivatedApps()
        {
            try
            {
                // Counts entries straight from the file without the lock. Errors are logged and
                // give 0.
                return new XPathDocument(dbPath).CreateNavigator().Select(StringResources.GetString(42241)).Count;
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 90, StringResources.GetString(42180), ExceptionFormatter.GetMessageText(ex));
            }
            return 0;
        }

        private string ReadActivatedApps()
        {
            string apps = String.Empty;
            try
            {
                XPathNodeIterator nodes = new XPathDocument(dbPath).CreateNavigator().Select(StringResources.GetString(42218));
                while (nodes.MoveNext())
                {
                    XPathNavigator node = nodes.Current;
                    string name = node.GetAttribute(StringResources.GetString(42121), "");
                    string value = node.GetAttribute(StringResources.GetString(42126), "");
                    // Each entry adds one formatted name/value piece. GetNumberOfRegisteredNodes
                    // splits the result on ';' to count nodes.
                    apps = apps + String.Format(StringResources.GetString(42173), name, value);
                }
            }
            catch (System.Exception ex)
            {
                DiagnosticLog.Write(1, 90, StringResources.GetString(42152), ExceptionFormatter.GetMessageText(ex));
                throw;
            }
            return apps;
        }

        private void SaveDb(XPathNavigator navigator)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // XmlWriter.Create replaces the existing database file with the navigator's subtree,
            // written with indentation.
            using (XmlWriter writer = XmlWriter.Create(dbPath, settings))
            {
                navigator.WriteSubtree(writer);
                writer.Flush();
            }
        }

        private string GetAttributeValue(XmlNode node, string name)
        {
            string value = String.Empty;
            try
            {
                // Returns an empty string when the attribute is missing or the node has no
                // attribute collection, so callers cannot tell "missing" from "empty".
                XmlAttribute attribute = node.Attributes[name];
                if (attribute != null)
                    value = attribute.Value;
            }
            catch
            {
            }
            return value;
        }

        private int GetAttributeValueInt32(XmlNode node, string name, int defaultValue)
        {
            int value = defaultValue;
            try
            {
                XmlAttribute attribute = node.Attributes[name];
                if (attribute != null)
                    value = int.Parse(attribute.Value);
            }
            catch
            {
            }
            return value;
        }

        private bool GetAttributeValueBool(XPathNavigator node, string name, bool defaultValue, bool decrypt)
        {
            bool value = defaultValue;
            string text = node.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(text))
            {
                try
                {
                    // Decodes only when the caller asks and the database is encrypted. bool.Parse
                    // accepts "True" or "false" in any case, and anything else keeps the default.
                    if (decrypt && licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                        text = DecryptLocalData(text);
                    value = bool.Parse(text);
                }
                catch
                {
                }
            }
            return value;
        }

        private DateTime GetAttributeValueDateTime(XPathNavigator node, string name, DateTime defaultValue, bool decrypt)
        {
            DateTime value = defaultValue;
            string text = node.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(text))
            {
                try
                {
                    if (decrypt && licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                        text = DecryptLocalData(text);
                    // The text must match the exact format resource in the invariant culture. A
                    // mismatch or a decoding error leaves the default.
                    value = DateTime.ParseExact(text, StringResources.GetString(42067), CultureInfo.InvariantCulture);
                }
                catch
                {
                }
            }
            return value;
        }

        private int GetAttributeValueInt(XPathNavigator node, string name, int defaultValue, bool decrypt)
        {
            int value = defaultValue;
            string text = node.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(text))
            {
                try
                {
                    if (decrypt && licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                        text = DecryptLocalData(text);
                    // Used for offline durations. Missing, undecodable or non-numeric text gives
                    // the default (-1 at the call sites).
                    value = int.Parse(text);
                }
                catch
                {
                }
            }
            return value;
        }

        private string GetAttributeValue(XPathNavigator node, string name, string defaultValue, bool decrypt)
        {
            // A missing attribute comes back as the empty string from GetAttribute. If decoding
            // throws, the raw stored text is returned unchanged.
            string value = node.GetAttribute(name, "");
            if (!String.IsNullOrEmpty(value))
            {
                try
                {
                    if (decrypt && licenseValidator.QlmLicenseObject.FloatingDbEncryption == FloatingDbEncryption.Encrypted)
                        value = DecryptLocalData(value);
                }
                catch
                {
                }
            }
            return value;
        }

        /// <summary>
        /// One attribute name and value for AddNode and UpdateAppInfo to write onto a database
        /// node. Name is the attribute name and Value its text.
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
