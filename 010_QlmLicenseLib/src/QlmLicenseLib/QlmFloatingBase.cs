/*
 * Manages a floating license on one node: it holds the registration keys, node name and version,
 * and runs a repeating timer that rechecks this node's license state. On each tick the check looks
 * at stored offline state, then asks whether the node holds a license. If it does not, it tries to
 * take one and raises a violation event when that fails. Most database operations here are virtual
 * defaults that return failure or empty results, and derived classes override them. Offline mode
 * is kept as a set of numbered values written and read through the license object. Nearly every
 * method dereferences licenseValidator.License, so the validator and its license must be set
 * first.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using Timer = System.Timers.Timer;

namespace QlmLicenseLib
{
    /// <summary>
    /// Exposed to COM under a fixed GUID and ProgID, and hidden from the designer and toolbox.
    /// </summary>
    [DesignTimeVisible(false)]
    [ToolboxItem(false)]
    [ComVisible(true)]
    [Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D")]
    [ProgId("Bratelor.QlmFloatingBase")]
    public class QlmFloatingBase : IQlmFloatingLicenseMgr
    {
        /// <summary>
        /// Drives OnOfflineCheck. The constructor sets it to 20 seconds with auto-reset but does
        /// not start it. Its Enabled state is what ValidationTimerEnabled reports.
        /// </summary>
        private Timer _validationTimer;

        /// <summary>
        /// Source name passed to the logger for errors raised in this class.
        /// </summary>
        const string QlmFloatingBase_ = "QlmFloatingBase";

        const int FLOATING_DB_OTHER = 0;
        const int FLOATING_DB_XML = 1;
        const int FLOATING_DB_MSACCESS = 2;
        const int FLOATING_DB_SQL = 3;
        const int FLOATING_DB_MSACCESS_64 = 4;

        /// <summary>
        /// Field indexes for values stored under the "FloatingLicense" group: the database
        /// location, the offline flag, the UTC offline start time, the offline duration in hours,
        /// and the computer ID saved when offline mode began.
        /// </summary>
        const int FloatingStateLocation = 0;
        const int FloatingStateOffline = 1;
        const int FloatingStateOfflineStartDate = 2;
        const int FloatingStateOfflineDuration = 3;
        const int FloatingStateOfflineComputerID = 4;

        private const string qlmFloatingPublicKey = "<RSAKeyValue>YOUR_FLOATING_PRIVATE_KEY</RSAKeyValue>";
        private const string qlmFloatingPublicKeyShort = "<RSAKeyValue><Modulus>upjybG5w9jD/gbfuQhXUXuQD8MsuJPadj+cpa6QM6TL8+Li0Ew+iJvIq8o2h5UCYRlg9kZoorHLJ3HItz1YSLTfoXk1aUOHJPY7O4GlMJYsaGAQ83kyE/+7jp37qr0bevgpC8g813GdK4oleUOKZoUNcuEbw3++B1GO4RCOsvi0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Supplies the License object that almost every method uses. Only the location publishing
        /// and lookup methods and AllowDifferentVersions check it for null.
        /// </summary>
        protected QlmFloatingLicenseValidator licenseValidator;

        protected const string USERDATA_SEPARATOR = "::";
        /// <summary>
        /// Same pattern that SetOfflineModeEx writes and IsNodeOffline parses for the offline start
        /// date.
        /// </summary>
        protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
        protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";

        /// <summary>
        /// Returned as-is by the getters. They stay empty unless a derived class fills them;
        /// GetComputerID's value is also what GetFloatingLicenseLocation sends to the server.
        /// </summary>
        protected string activationKey = string.Empty;
        protected string computerKey = string.Empty;
        protected string computerID = string.Empty;

        /// <summary>
        /// -1 means the version is unknown. The base GetDbData resets both fields to -1.
        /// </summary>
        protected int majorVersion = -1;
        protected int minorVersion = -1;

        protected string dbPath = string.Empty;

        protected string computerName = string.Empty;

        protected string _nodeName = string.Empty;

        /// <summary>
        /// Tuning values that this class only stores and returns through properties.
        /// </summary>
        int _concurrentAccessRetries = 5;
        bool _enableAutomaticRegistration = true;
        /// <summary>
        /// Holds the timer state while offline mode is on. SetOfflineModeEx saves it when going
        /// offline and restores it when going back online. It starts true, so going online without
        /// first going offline turns the timer on.
        /// </summary>
        bool _validationTimerWasEnabled = true;
        int _waitBetweenRetries = 50;
        int _removeNodeTimeout = -1;


        string _dbProvider = string.Empty;

        private QlmWebServiceUtils _webServiceUtils = new QlmWebServiceUtils();

        public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent;
        /// <summary>
        /// The add accessor subscribes directly only while no handler exists. Once a handler is
        /// attached, the locked branch sees a non-null event and adds nothing, so this accessor
        /// keeps at most one handler.
        /// </summary>
        public event QlmFloatingLicenseEventHandler OnFloatingLicenseViolation
        {
            add
            {
                if (QlmFloatingLicenseViolationEvent == null)
                {
                    QlmFloatingLicenseViolationEvent += value;
                    return;
                }
                // Locks on the current delegate instance.
                lock (QlmFloatingLicenseViolationEvent)
                {
                    if (QlmFloatingLicenseViolationEvent == null)
                        QlmFloatingLicenseViolationEvent += value;
                }
            }
            remove
            {
                if (QlmFloatingLicenseViolationEvent != null)
                {
                    lock (QlmFloatingLicenseViolationEvent)
                    {
                        QlmFloatingLicenseViolationEvent -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Only builds and configures the timer. Nothing runs until ValidationTimerEnabled is set
        /// to true.
        /// </summary>
        internal QlmFloatingBase()
        {
            _validationTimer = new Timer();
            _validationTimer.AutoReset = true;
            _validationTimer.Interval = 20000;
            _validationTimer.Elapsed += new ElapsedEventHandler(OnOfflineCheck);
        }

        /// <summary>
        /// Timer handler. It stops the timer for the length of the check so a slow database or
        /// server call cannot overlap the next tick, and the finally block restarts it on every
        /// path. The order of the steps matters: a node inside its offline period is left alone,
        /// then activation is checked, then re-activation is tried. A violation event is raised
        /// only when the node ends up without a license, or when it comes back from an expired
        /// offline period.
        /// </summary>
        void OnOfflineCheck(object sender, ElapsedEventArgs e)
        {
            bool wasOffline = false;
            string offlineMessage = string.Empty;
            string message = string.Empty;
            try
            {
                _validationTimer.AutoReset = false;
                _validationTimer.Stop();

                // While the offline period has not expired, the node needs no database check.
                // wasOffline is still set when the period has just run out, and the steps below
                // use that.
                if (IsNodeOffline(out wasOffline, out offlineMessage))
                    return;

                // With automatic registration off, only a node whose offline period just expired
                // goes on to the activation check. Every other node returns here.
                if (!_enableAutomaticRegistration)
                {
                    if (!wasOffline)
                        return;
                }

                QlmActivationStatus activationStatus = IsFloatingLicenseActivated(_nodeName, out message);

                if (activationStatus == QlmActivationStatus.Activated ||
                    activationStatus == QlmActivationStatus.AlreadyActivated)
                {
                    // A node coming back from an expired offline period that still holds a license
                    // has its offline state cleared. The event then reports the good status so
                    // listeners learn the node is online again.
                    if (wasOffline)
                    {
                        // The duration argument is ignored when going online.
                        SetOfflineModeEx(false, -1, out message);
                        OnQlmFloatingLicenseViolation(new QlmFloatingLicenseViolationEventArgs(activationStatus, message));
                    }
                    return;
                }

                // For any status other than these four, the check tries to take a license for this
                // node. With the base class, IsFloatingLicenseActivated returns Undefined, the
                // activation attempt also returns Undefined, and a violation event is raised with
                // Undefined.
                if (activationStatus != QlmActivationStatus.DbNoLicense &&
                    activationStatus != QlmActivationStatus.DbNotFound &&
                    activationStatus != QlmActivationStatus.DbPathMismatch &&
                    activationStatus != QlmActivationStatus.InvalidLicense)
                {
                    activationStatus = ActivateFloatingLicense(_nodeName, out message);
                    if (activationStatus == QlmActivationStatus.AlreadyActivated)
                        return;
                    else if (activationStatus == QlmActivationStatus.Activated)
                        return;

                    OnQlmFloatingLicenseViolation(new QlmFloatingLicenseViolationEventArgs(activationStatus, message));
                    return;
                }

                // A node whose offline period ran out and that cannot get a license is reported as
                // OfflineLicenseExpired, with the expiry text from IsNodeOffline instead of the
                // database message.
                if (wasOffline)
                {
                    message = offlineMessage;
                    activationStatus = QlmActivationStatus.OfflineLicenseExpired;
                }

                OnQlmFloatingLicenseViolation(new QlmFloatingLicenseViolationEventArgs(activationStatus, message));
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so the timer keeps firing on later ticks.
                QlmLogger.CreateInstance().Log(LogLevel.LOG_ERROR, 15, "GuessFloatingDbType", ex.ToString());
            }
            finally
            {
                // Runs after the early returns too, so the timer restarts even when
                // ValidationTimerEnabled was turned off during the check.
                _validationTimer.AutoReset = true;
                _validationTimer.Start();
            }
        }

        /// <summary>
        /// Passes listeners a new args object carrying the same status and message. Nothing happens
        /// when no handler is attached.
        /// </summary>
        protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e)
        {
            if (QlmFloatingLicenseViolationEvent != null)
                QlmFloatingLicenseViolationEvent(this, new QlmFloatingLicenseViolationEventArgs(e.ActivationStatus, e.Message));
        }

        //public
        public virtual string GetActivationKey()
        {
            return activationKey;
        }
        public virtual string GetComputerKey()
        {
            return computerKey;
        }
        public virtual string GetComputerID()
        {
            return computerID;
        }
        public int GetMajorVersion()
        {
            return this.majorVersion;
        }
        public int GetMinorVersion()
        {
            return this.minorVersion;
        }
        /// <summary>
        /// Default for a derived class with no database: it reports failure, with -1 for both
        /// counts.
        /// </summary>
        public virtual bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            totalNumLicenses = -1;
            numActiveLicenses = -1;
            errorMsg = "";
            return false;
        }

        /// <summary>
        /// The base class reports the XML database type. ValidateLicenseLocation uses this to
        /// decide whether to run the computer ID check.
        /// </summary>
        public virtual FloatingDbType DbType { get { return FloatingDbType.DbXml; } }

        /// <summary>
        /// Maps a database type to its provider string. Both 32-bit and generic Access use the Jet
        /// 4.0 provider and 64-bit Access uses ACE 12.0. XML and any other type give an empty
        /// string.
        /// </summary>
        public static string GetDbProvider(FloatingDbType dbType)
        {
            string dbProvider = string.Empty;

            switch (dbType)
            {
                case FloatingDbType.DbSql:
                    {
                        dbProvider = "SQL";
                    }
                    break;
                case FloatingDbType.DbMsAccess32:
                case FloatingDbType.DbMsAccess:
                    {
                        dbProvider = "Microsoft.Jet.OLEDB.4.0";
                    }
                    break;
                case FloatingDbType.DbMsAccess64:
                    {
                        dbProvider = "Microsoft.ACE.OLEDB.12.0";
                    }
                    break;
            }
            return dbProvider;
        }

        /// <summary>
        /// Default that reports failure with no license registered.
        /// </summary>
        public virtual bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
        {
            errorMessage = "";
            licenseRegistered = false;
            return false;
        }

        //floating base

        public virtual bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            return false;
        }
        public virtual bool UnregisterLicense()
        {
            return false;
        }


        /// <summary>
        /// Default status of Undefined; see how OnOfflineCheck treats it.
        /// </summary>
        public virtual QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            message = "";
            return QlmActivationStatus.Undefined;
        }
        public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            message = "";
            return false;
        }
        public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            message = "";
            return QlmActivationStatus.Undefined;
        }
        public virtual int GetNumberOfRegisteredNodes()
        {

            return -1;
        }

        public virtual string GetActivatedLicenses(out string message)
        {
            message = "";
            return "";
        }
        public virtual bool IsDbFileValid(string dbFile)
        {
            return false;
        }

        /// <summary>
        /// Returns false when there is no validator or license. The server's reply text is thrown
        /// away.
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location)
        {
            if (licenseValidator != null)
            {
                if (licenseValidator.License != null)
                {
                    string ignoreMessage = string.Empty;
                    return licenseValidator.License.PublishFloatingLicenseLocation(webServiceUrl, activationKey, location, out ignoreMessage);
                }
            }
            return false;
        }

        /// <summary>
        /// Same call as the overload above, but the reply is parsed into a temporary LicenseInfo
        /// only to fill errorMessage. The return value is the publish result, whatever the parse
        /// finds.
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string errorMessage)
        {
            bool ret = false;
            errorMessage = string.Empty;

            if (licenseValidator != null)
            {
                if (licenseValidator.License != null)
                {
                    string response = string.Empty;
                    ret = licenseValidator.License.PublishFloatingLicenseLocation(webServiceUrl, activationKey, location, out response);

                    ILicenseInfo licenseInfo = new LicenseInfo();
                    licenseValidator.License.ParseResults(response, ref licenseInfo, ref errorMessage);
                }
            }

            return ret;
        }


        /// <summary>
        /// Asks the server for the location stored under this node's computer ID. The result is
        /// Undefined without a validator or license, NotActivated when no computer ID is known, and
        /// otherwise Activated or InvalidLicense depending on whether the lookup succeeded.
        /// </summary>
        public QlmActivationStatus GetFloatingLicenseLocation(string webServiceUrl, out string location, out string errorMessage)
        {
            QlmActivationStatus ret = QlmActivationStatus.Undefined;
            location = string.Empty;
            errorMessage = string.Empty;

            if (licenseValidator != null)
            {
                if (licenseValidator.License != null)
                {
                    string computerID = GetComputerID();
                    if (string.IsNullOrEmpty(computerID))
                    {
                        errorMessage = QlmLicense.FloatingNoComputerID();
                        ret = QlmActivationStatus.NotActivated;
                    }
                    else
                    {

                        if (licenseValidator.License.GetFloatingLicenseLocation(webServiceUrl, computerID, out location, out errorMessage))
                            ret = QlmActivationStatus.Activated;
                        else
                            ret = QlmActivationStatus.InvalidLicense;

                        // Trimmed so surrounding whitespace does not break the comparison in
                        // ValidateLicenseLocation.
                        location = location.Trim();
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Default for databases without stored data. Because it has no version out parameters, it
        /// resets the instance fields majorVersion and minorVersion to -1 itself.
        /// </summary>
        public virtual bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
        {
            dbPathInDb = "";
            dbDecryptedPathInDb = "";
            activationKey = "";
            computerKey = "";
            computerID = "";
            majorVersion = -1;
            minorVersion = -1;
            errorMessage = "Access database not supported ";
            return false;
        }

        /// <summary>
        /// Here the version out parameters hide the fields of the same name, so the instance fields
        /// are left unchanged.
        /// </summary>
        public virtual bool GetDbDataEx1(out string dbPathInDb,
                            out string dbDecryptedPathInDb,
                            out string activationKey,
                            out string computerKey,
                            out string computerID,
                            out int majorVersion,
                            out int minorVersion,
                            out string errorMessage)
        {
            dbPathInDb = "";
            dbDecryptedPathInDb = "";
            activationKey = "";
            computerKey = "";
            computerID = "";
            majorVersion = -1;
            minorVersion = -1;
            errorMessage = "Access database not supported ";
            return false;
        }

        /// <summary>
        /// When the server answers a ping, the location recorded on the server must match
        /// dbLocation. The match is case-insensitive and is tried first as written, then after
        /// expanding environment variables. For example, "%ProgramData%\Lic\db.xml" matches
        /// "C:\ProgramData\lic\db.xml" once expanded on a machine where ProgramData is
        /// C:\ProgramData. With no server the result is skipValidationIfNoInternet. The computer ID
        /// check below can still turn either result into a failure.
        /// </summary>
        public bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage)
        {
            bool returnValue = false;
            string floatingServerLocation;
            DateTime serverDate;
            string response;

            activationStatus = QlmActivationStatus.Undefined;
            errorMessage = "";

            if (licenseValidator.License.PingEx(string.Empty, out response, out serverDate))
            {
                activationStatus = GetFloatingLicenseLocation(string.Empty, out floatingServerLocation, out errorMessage);
                // Without a computer ID the method returns at once and skips the computer ID check
                // below.
                if (activationStatus == QlmActivationStatus.NotActivated)
                    return false;

                else if (activationStatus == QlmActivationStatus.Activated)
                {
                    if (string.IsNullOrEmpty(floatingServerLocation))
                    {
                        errorMessage = "floatingActivationVerification";
                        returnValue = false;
                    }
                    else if (string.Compare(floatingServerLocation, dbLocation, true) == 0)
                    {
                        returnValue = true;
                    }
                    else
                    {
                        string location1 = Environment.ExpandEnvironmentVariables(floatingServerLocation);
                        string location2 = Environment.ExpandEnvironmentVariables(dbLocation);

                        if (string.Compare(location1, location2, true) == 0)
                        {
                            returnValue = true;
                        }
                        else
                        {
                            returnValue = false;
                            errorMessage = String.Format("{0}//{1}//{2}", "Client not able to validate Floating Location", floatingServerLocation, dbLocation) + errorMessage;
                        }

                    }
                }
                else if (activationStatus == QlmActivationStatus.InvalidLicense)
                {
                    errorMessage = "floatingActivationServerVerification" + errorMessage;
                    returnValue = false;
                }
            }
            else
            {
                // Offline here means the ping failed. The caller decides whether that counts as
                // valid.
                returnValue = skipValidationIfNoInternet;
            }

            // For file-based databases, the computer ID recorded for this node's normalized name
            // must equal the one held here, with a case-sensitive compare. A mismatch overrides
            // any earlier success and reports DbPathMismatch with both IDs.
            if (DbType != FloatingDbType.DbSql)
            {
                if (!QlmUtils.IsWebURLValid(dbLocation))
                {
                    string nodeComputerID = licenseValidator.License.GetFloatingComputerID(QlmUtils.NormalizeFileName(NodeName));
                    if (string.Compare(nodeComputerID, computerID, false) != 0)
                    {
                        returnValue = false;
                        activationStatus = QlmActivationStatus.DbPathMismatch;
                        errorMessage = string.Format("{0}//{1}", computerID, nodeComputerID);
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Returns false for empty paths. A UNC path is tested directly, and a mapped network drive
        /// is first resolved to its share. The result is true when the share cannot be resolved. A
        /// path on any other kind of drive returns false.
        /// </summary>
        internal static bool IsLocalOrReachablePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;

            Uri uriPath = QlmUtils.CreateURI(path);
            if (uriPath.IsUnc)
            {
                return CanCreateFileOverLAN(uriPath);
            }
            else if (new DriveInfo(path).DriveType == System.IO.DriveType.Network)
            {
                string networkpath = QlmUtils.GetNetworkArgs(path);

                if (string.IsNullOrEmpty(networkpath))
                    return true;

                Uri uriPath2 = QlmUtils.CreateURI(networkpath);
                return CanCreateFileOverLAN(uriPath2);
            }
            return false;
        }
        /// <summary>
        /// Returns false when the host is "file:" or this machine's own name, meaning the share
        /// lives on this computer. Any other host gives true, and so does an exception while
        /// reading the host.
        /// </summary>
        private static bool CanCreateFileOverLAN(Uri path)
        {
            try
            {
                if ((string.Compare(path.Host, "file:", true) == 0) ||
                    (string.Compare(path.Host, Environment.MachineName, true) == 0))
                {
                    QlmLogger.CreateInstance().Log(LogLevel.LOG_DEBUG, 180, "plicVersChange", string.Format("{0}", path.ToString()));
                    return false;
                }
            }
            catch (System.Exception e)
            {
                QlmLogger.CreateInstance().Log(LogLevel.LOG_DEBUG, 185, "plicVersChange", string.Format("{0}: {1}", path.ToString(), e.ToString()));
            }

            return true;
        }
        /// <summary>
        /// Any "sql" substring wins over the extension, so "C:\sqldata\lic.mdb" gives DbSql. Only
        /// .accdb and .mdb give Access, and everything else is treated as XML.
        /// </summary>
        public FloatingDbType GuessFloatingDbType(string path)
        {
            path = path.ToLower().Trim();
            if (path.Contains("sql"))
                return FloatingDbType.DbSql;

            string ext = Path.GetExtension(path);
            if (ext == ".accdb" ||
                ext == ".mdb")
            {
                return FloatingDbType.DbMsAccess;
            }
            return FloatingDbType.DbXml;
        }
        /// <summary>
        /// Stores the path in the location slot at both user and machine level. The out flags say
        /// which level was written.
        /// </summary>
        public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            return StoreFloatingValue(floatingLicenseDbPath, FloatingStateLocation, out userLevelResult, out machineLevelResult, out errorMessage);
        }
        /// <summary>
        /// Uses the longest offline period the license allows.
        /// </summary>
        public virtual bool SetOfflineMode(bool offline, out string errorMessage)
        {
            return SetOfflineModeEx(offline, QlmLicense.GetMaxOfflineDuration(licenseValidator.License), out errorMessage);
        }
        /// <summary>
        /// Works only while this node holds a license, and a failed check returns its message.
        /// Going offline caps the duration, for example a request of 200 hours with a maximum of 72
        /// gives 72. It then pauses the timer and saves the flag, the UTC start time, the duration,
        /// the computer ID and the license keys. Going online restores the timer and clears those
        /// values. Each write is ANDed into the result, so one failure gives false but the later
        /// writes still run.
        /// </summary>
        public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool returnVal = true;
            bool userResult;
            bool machineResult;
            QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out errorMessage);
            if (status != QlmActivationStatus.Activated && status != QlmActivationStatus.AlreadyActivated)
                return false;

            if (offline)
            {
                int maxDurationInHours;
                if (offlineDuration > (maxDurationInHours = QlmLicense.GetMaxOfflineDuration(licenseValidator.License)))
                    offlineDuration = maxDurationInHours;

                _validationTimerWasEnabled = ValidationTimerEnabled;
                ValidationTimerEnabled = false;

                returnVal &= StoreFloatingValue(offline.ToString(), FloatingStateOffline, out userResult, out machineResult, out errorMessage);
                // Written as UTC in an invariant format so that IsNodeOffline's ParseExact reads
                // it back on any culture.
                returnVal &= StoreFloatingValue(DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), FloatingStateOfflineStartDate, out userResult, out machineResult, out errorMessage);
                returnVal &= StoreFloatingValue(offlineDuration.ToString(), FloatingStateOfflineDuration, out userResult, out machineResult, out errorMessage);
                returnVal &= StoreFloatingValue(computerID, FloatingStateOfflineComputerID, out userResult, out machineResult, out errorMessage);
                returnVal &= QlmLicense.StoreLicenseToRegistry(licenseValidator.License, activationKey, computerKey, out userResult, out machineResult, out errorMessage);
            }
            else
            {
                ValidationTimerEnabled = _validationTimerWasEnabled;
                returnVal &= StoreFloatingValue(offline.ToString(), FloatingStateOffline, out userResult, out machineResult, out errorMessage);
                returnVal &= StoreFloatingValue(string.Empty, FloatingStateOfflineStartDate, out userResult, out machineResult, out errorMessage);
                returnVal &= StoreFloatingValue(string.Empty, FloatingStateOfflineDuration, out userResult, out machineResult, out errorMessage);
                returnVal &= StoreFloatingValue(string.Empty, FloatingStateOfflineComputerID, out userResult, out machineResult, out errorMessage);
            }

            // On failure errorMessage holds whatever the last write left, because each
            // StoreFloatingValue call first resets it to empty.
            if (returnVal)
            {
                errorMessage = string.Empty;
            }
            return returnVal;
        }

        /// <summary>
        /// IsOffline and IsOfflineNode are both plain aliases of IsNodeOffline.
        /// </summary>
        public virtual bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            return IsNodeOffline(out wasOffline, out errorMessage);
        }
        public virtual bool IsOfflineNode(out bool wasOffline, out string errorMessage)
        {
            return IsNodeOffline(out wasOffline, out errorMessage);
        }
        /// <summary>
        /// Returns true only when the stored flag parses as true, a start date exists and parses,
        /// and the period has not expired. wasOffline is true whenever the flag is true, even if
        /// the period has ended. Along the way it overwrites the computerID field with the stored
        /// offline computer ID.
        /// </summary>
        public bool IsNodeOffline(out bool wasOffline, out string message)
        {
            bool isOffline = false;
            string offline;
            int remainingHours = 0;
            wasOffline = false;
            message = string.Empty;

            if (ReadFloatingValue(out offline, FloatingStateOffline))
            {
                try
                {
                    isOffline = Convert.ToBoolean(offline);
                    if (isOffline)
                    {
                        wasOffline = true;
                        if (ReadFloatingValue(out offline, FloatingStateOfflineStartDate))
                        {
                            try
                            {
                                DateTime offlineStartDate = DateTime.ParseExact(offline, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

                                ReadFloatingValue(out offline, FloatingStateOfflineDuration);
                                int maxDurationInHours = QlmLicense.GetMaxOfflineDuration(licenseValidator.License);

                                // The stored duration replaces the license maximum only when it
                                // converts to an integer. An empty or malformed value makes
                                // Convert throw, and the maximum stays.
                                try { maxDurationInHours = Convert.ToInt32(offline); }
                                catch { }

                                isOffline = !HasOfflineExpired(offlineStartDate, maxDurationInHours, out remainingHours, out message);

                                // Reads into the instance field, so an empty stored value leaves
                                // computerID empty.
                                ReadFloatingValue(out computerID, FloatingStateOfflineComputerID);
                            }
                            catch (Exception ex)
                            {
                                isOffline = false;
                                QlmLogger.CreateInstance().Log(LogLevel.LOG_ERROR, 10, QlmFloatingBase_, ex.ToString());
                            }
                        }
                        else
                        {
                            isOffline = false;
                        }
                    }
                }
                catch (Exception ex1)
                {
                    isOffline = false;
                    QlmLogger.CreateInstance().Log(LogLevel.LOG_ERROR, 5, QlmFloatingBase_, ex1.ToString());
                }
            }

            // While the node stays offline, the database location is stored again for the saved
            // computer ID.
            if (isOffline)
            {
                bool tempResult = false;
                string tempMessage = string.Empty;

                QlmLicense.StoreFloatingLicenseLocation(licenseValidator, computerID, out tempResult, out tempMessage);
            }

            return isOffline;
        }

        /// <summary>
        /// Remaining hours are the duration minus the hours since the start, rounded with decimal
        /// rounding. For 24 hours started 23.4 hours ago, 0.6 rounds to 1 and the period has not
        /// ended. Started 23.6 hours ago, 0.4 rounds to 0 and it has ended. A duration of -1 means
        /// the license maximum. Any exception is logged and reported as not ended.
        /// </summary>
        protected bool HasOfflineExpired(DateTime offlineStartDate, int offlineDuration, out int remainingHours, out string errorMessage)
        {
            decimal hours = 0;
            bool hasEnded = false;
            remainingHours = -1;
            errorMessage = string.Empty;

            try
            {
                if (offlineDuration == -1)
                    offlineDuration = QlmLicense.GetMaxOfflineDuration(licenseValidator.License);

                TimeSpan ts = DateTime.UtcNow.Subtract(offlineStartDate);
                hours = (decimal)(offlineDuration - ts.TotalHours);

                remainingHours = (int)Math.Round(hours);

                hasEnded = remainingHours <= 0;

                if (hasEnded)
                    errorMessage = String.Format(QlmLicense.FloatingOfflinePeriodEnded(), Math.Abs(remainingHours));
                else
                    errorMessage = String.Format(QlmLicense.FloatingOfflinePeriodRemaining(), remainingHours);
            }
            catch (System.Exception e)
            {
                hasEnded = false;
                QlmLogger.CreateInstance().Log(LogLevel.LOG_ERROR, 20, QlmFloatingBase_, e.ToString());
            }
            return hasEnded;
        }



        /// <summary>
        /// Resets the out values, then writes one numbered field under the "FloatingLicense" group
        /// through the license object.
        /// </summary>
        private bool StoreFloatingValue(string value, int field, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;
            return licenseValidator.License.StoreFloatingLicenseValue(value, "FloatingLicense", field, ref userLevelResult, ref machineLevelResult, ref errorMessage);
        }


        public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
        {
            return ReadFloatingValue(out floatingLicenseDbPath, FloatingStateLocation);
        }
        /// <summary>
        /// Returns true only for a non-empty value. A field cleared to an empty string, as
        /// SetOfflineModeEx does when going online, therefore reads as absent.
        /// </summary>
        private bool ReadFloatingValue(out string value, int field)
        {
            value = string.Empty;
            licenseValidator.License.ReadFloatingLicenseValue("FloatingLicense", field, ref value);
            return value.Length > 0;
        }
        /// <summary>
        /// The user data methods are defaults that always fail with "Not Supported".
        /// </summary>
        public virtual bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = "Not Supported";
            return false;
        }
        public virtual bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = "Not Supported";
            return false;
        }
        public virtual bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = "Not Supported";
            return false;
        }
        public virtual bool SetUserData1PerNode(string userData1, string nodeName, out string errorMsg)
        {
            errorMsg = "Not Supported";
            return false;
        }
        /// <summary>
        /// When OpenDb returns 0, the value is encrypted with the license's decryption key.
        /// Otherwise it comes back unchanged. ResolveNodeName below is its decrypting counterpart.
        /// </summary>
        internal string ResolveNodePath(string field)
        {
            if (QlmLicense.OpenDb(licenseValidator.License) == 0)
                return QlmLicense.EncryptString(field, QlmLicense.GetDecryptionKey(licenseValidator.License), Encoding.UTF8);
            else
                return field;

        }

        internal string ResolveNodeName(string field)
        {
            if (QlmLicense.OpenDb(licenseValidator.License) == 0)
                return QlmLicense.DecryptString(field, QlmLicense.GetDecryptionKey(licenseValidator.License), Encoding.UTF8);
            else
                return field;

        }

        /// <summary>
        /// Throws only when the store call succeeds but neither user nor machine level was written.
        /// If the store call itself fails, nothing happens.
        /// </summary>
        protected void StoreFloatingLicenseLocation()
        {
            bool userLevelResult;
            bool machineLevelResult;
            string errorMessage;

            if (StoreFloatingLicenseLocation(dbPath, out userLevelResult, out machineLevelResult, out errorMessage))
            {
                if (!userLevelResult && !machineLevelResult)
                {
                    throw new QlmException(string.Format(QlmLicense.ProcessFloatingFileAccessDeniedMessage(), dbPath, errorMessage));
                }
            }
        }

        //properties
        /// <summary>
        /// Reference to the QlmLicenseLib set object
        /// </summary>
        public virtual IQlmLicense QlmLicenseObject
        {
            get { return licenseValidator.License; }
            // The cast throws InvalidCastException for any other IQlmLicense implementation.
            set { licenseValidator.License = (QlmLicense)value; }
        }

        /// <summary>
        /// The setter ignores its value.
        /// </summary>
        public virtual string SettingsFile
        {
            set
            {
            }
        }

        public virtual string NodeName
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
        public virtual string GetFloatingNodeName()
        {
            return _nodeName;
        }

        public virtual void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        /// Disabling clears AutoReset before stopping. Enabling only calls Start, and the first
        /// tick's handler sets AutoReset back to true in its finally block.
        /// </summary>
        public bool ValidationTimerEnabled
        {
            get
            {
                return _validationTimer.Enabled;
            }
            set
            {
                if (!value)
                {
                    _validationTimer.AutoReset = value;
                    _validationTimer.Stop();
                }
                else
                {
                    _validationTimer.Start();
                }
            }
        }

        /// <summary>
        /// Exposed in seconds while the timer keeps milliseconds, so the default 20000 reads as 20.
        /// </summary>
        public double ValidationTimerInterval
        {
            get
            {
                return _validationTimer.Interval / 1000.0;
            }
            set
            {
                _validationTimer.Interval = (double)value * 1000.0;
            }
        }

        public int ConcurrentAccessRetries
        {
            get { return _concurrentAccessRetries; }
            set { _concurrentAccessRetries = value; }
        }
        public bool EnableAutomaticRegistration
        {
            get { return _enableAutomaticRegistration; }
            set { _enableAutomaticRegistration = value; }
        }

        public int WaitBetweenRetries
        {
            get { return _waitBetweenRetries; }
            set { _waitBetweenRetries = value; }
        }

        public int RemoveNodeTimeout
        {
            get { return _removeNodeTimeout; }
            set { _removeNodeTimeout = value; }
        }

        public string DbProvider
        {
            get { return _dbProvider; }
            set { _dbProvider = value; }
        }
        public string GetFloatingDBProvider()
        {
            return _dbProvider;
        }
        public void SetFloatingDbProvider(string dbp)
        {
            _dbProvider = dbp;
        }
        /// <summary>
        /// Reads false and ignores writes when no validator is set.
        /// </summary>
        public bool AllowDifferentVersions
        {
            get
            {
                return (licenseValidator != null && licenseValidator.AllowDifferentVersions);
            }
            set
            {
                if (licenseValidator != null)
                    licenseValidator.AllowDifferentVersions = value;
            }
        }
    }
}
