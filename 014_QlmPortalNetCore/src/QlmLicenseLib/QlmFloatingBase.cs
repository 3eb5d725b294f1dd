/*
 * Base floating-license manager exposed to COM, keeping the node name, license keys and computer
 * ID, and routing license and server calls through the validator `lv` and its license object. A
 * timer rechecks the node every five minutes, tries to re-activate it and raises the violation
 * event when the node cannot hold a seat. Offline mode lives in indexed cookie slots: 0 for the
 * database location, 1 for the offline flag, 4 for the UTC start time, 7 for the duration in hours
 * and 8 for the computer ID. SetOfflineModeEx writes these slots and IsNodeOffline reads them
 * back. Database and seat operations are virtual, with defaults that report failure.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;

namespace QlmLicenseLib
{
    /// <summary>
    /// COM clients bind to this class through the ProgId and GUID below, so changing either changes
    /// the identity they look up; the class is hidden from designers and the toolbox.
    /// </summary>
    [DesignTimeVisible(false)]
    [ProgId("Bratelor.QlmFloatingBase")]
    [ToolboxItem(false)]
    [ComVisible(true)]

    [Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D")]
    public class QlmFloatingBase : IQlmFloatingLicenseMgr
    {
        #region Members/properties

        /// <summary>
        /// Drives the periodic recheck in ValidationTimer_Elapsed; it is created and started in the
        /// constructor.
        /// </summary>
        System.Timers.Timer _validationTimer = null;

        int _concurrentAccessRetries = 6;
        bool _enableAutomaticRegistration = true;
        /// <summary>
        /// Holds the EnableAutomaticRegistration value saved when the node goes offline, so going
        /// back online can restore it.
        /// </summary>
        bool _eareg = true;
        int _waitBetweenRetries = 33;
        int _removeNodeTimeout = -1;//minutes
        string _dbProvider = string.Empty;

        private QlmWebServiceUtils _qlmUtils = new QlmWebServiceUtils();

        const string QlmFloatingBase_CN = "QlmFloatingBase";

        #region "server side floating"
        //--------------------------------------------
        const int FLOATING_STATUS_SUCCESS_ADD = 0;
        const int FLOATING_STATUS_SUCCESS_REMOVE = 1;
        const int FLOATING_STATUS_FAILED_MAX_SEATS_REACHED = 2;
        const int FLOATING_STATUS_FAILED_NODE_NOT_REGISTERED = 3;
        const int FLOATING_STATUS_FAILED = 4;

        const string PrivateKeyXml = "YOUR_RSA_PRIVATE_KEY_XML";
        const string PublicKeyXml = "<RSAKeyValue><Modulus>upjybG5w9jD/gbfuQhXUXuQD8MsuJPadj+cpa6QM6TL8+Li0Ew+iJvIq8o2h5UCYRlg9kZoorHLJ3HItz1YSLTfoXk1aUOHJPY7O4GlMJYsaGAQ83kyE/+7jp37qr0bevgpC8g813GdK4oleUOKZoUNcuEbw3++B1GO4RCOsvi0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        protected string activationKey = string.Empty;
        protected string computerKey = string.Empty;
        protected string computerID = string.Empty;
        protected int majorVersion = -1;
        protected int minorVersion = -1;
        protected string dbPath = string.Empty;
        protected string computerName = string.Empty;

        protected string _nodeName = string.Empty;
        /// <summary>
        /// Validator that owns the license object; many members dereference it without a null
        /// check, so it must be assigned before they are called.
        /// </summary>
        protected QlmFloatingLicenseValidator lv = null;

        protected const string USERDATA_SEPARATOR = "::";
        protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
        protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";

        /// <summary>
        /// Raised from the timer handler, which System.Timers.Timer runs on a thread-pool thread,
        /// so handlers must not assume the UI thread.
        /// </summary>
        public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent = null;

        public event QlmFloatingLicenseEventHandler OnFloatingLicenseViolation
        {
            add
            {
                if (QlmFloatingLicenseViolationEvent != null)
                {
                    lock (QlmFloatingLicenseViolationEvent)
                    {
                        if (QlmFloatingLicenseViolationEvent == null)
                        {
                            QlmFloatingLicenseViolationEvent += value;
                        }
                    }
                }
                else
                {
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
        /// Builds a fresh args object that copies only Status and ErrorMessage from the one passed
        /// in, and does nothing when no handler is attached.
        /// </summary>
        protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e)
        {
            if (QlmFloatingLicenseViolationEvent != null)
            {
                QlmFloatingLicenseViolationEvent(this, new QlmFloatingLicenseViolationEventArgs(e.Status, e.ErrorMessage));
            }
        }
        //--------------------------------------------
        internal QlmFloatingBase()
        {
            // The timer starts as soon as the object is constructed, so the first check comes one
            // interval later, with no call needed from the host.
            _validationTimer = new System.Timers.Timer();
            _validationTimer.Elapsed += new System.Timers.ElapsedEventHandler(ValidationTimer_Elapsed);
            _validationTimer.Enabled = true;
            // 5 * 60 * 1000 = 300000 ms, which is five minutes.
            _validationTimer.Interval = 5 * 60 * 1000;
        }

        /// <summary>
        /// Rechecks the node on each tick: it skips the check while a valid offline period lasts,
        /// tries to re-activate the node when that can help, and otherwise reports the status
        /// through the violation event.
        /// </summary>
        private void ValidationTimer_Elapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The timer is stopped while the check runs so that a slow server call cannot
                // overlap the next tick; the finally block restarts it even after the early
                // returns below.
                _validationTimer.Enabled = false;
                _validationTimer.Stop();

                bool offline = false;
                // True means the node is offline and its offline period has not run out, so no
                // server check is made; offline is also set when the period has expired, and
                // errorMsg then carries the expiry text.
                if (IsNodeOffline(out offline, out string errorMsg))
                {
                    return;
                }

                // With automatic registration off, the node is only rechecked when it had been
                // offline; going offline turns automatic registration off, so a node returning
                // from an expired offline period still gets here.
                if (!EnableAutomaticRegistration && !offline)
                {
                    return;
                }
                QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out string message);
                if (status == QlmActivationStatus.Activated || status == QlmActivationStatus.AlreadyActivated)
                {
                    // The node had an offline period that has ended but the server still counts it
                    // as active, so offline mode is cleared (restoring automatic registration) and
                    // the event reports the activated status.
                    if (offline)
                    {
                        SetOfflineModeEx(false, -1, out message);
                        var args = new QlmFloatingLicenseViolationEventArgs(status, message);
                        OnQlmFloatingLicenseViolation(args);
                    }
                }
                else if (status != QlmActivationStatus.ServerMaxSeatsReached && status != QlmActivationStatus.Expired && status != QlmActivationStatus.EncryptedDataMissmatch && status != QlmActivationStatus.NetworkError)
                {
                    //we bring it back to life
                    status = ActivateFloatingLicense(_nodeName, out message);
                    // Re-activation is tried for every status not excluded above, for example
                    // Error or NotRegistered; a failure to re-activate is reported with the status
                    // it returned.
                    if (status != QlmActivationStatus.Activated && status != QlmActivationStatus.AlreadyActivated)
                    {
                        var args = new QlmFloatingLicenseViolationEventArgs(status, message);
                        OnQlmFloatingLicenseViolation(args);
                    }
                }
                else
                {
                    // For a node whose offline period expired, the message from IsNodeOffline and
                    // a NetworkError status replace the server's answer.
                    if (offline)
                    {
                        message = errorMsg;
                        status = QlmActivationStatus.NetworkError;
                    }
                    var args = new QlmFloatingLicenseViolationEventArgs(status, message);
                    OnQlmFloatingLicenseViolation(args);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failing check never stops the timer from being
                // restarted.
                QlmLicense.LogEvent("QlmFloatingBase", "QlmFloatingBase.ValidationTimer_Elapsed", Res.EV_ERROR_NORMAL, ex.Message);
            }
            finally
            {
                _validationTimer.Enabled = true;
                _validationTimer.Start();
            }
        }

        #endregion

        #endregion

        #region " IQlmFloatingLicenseMgr "

        public virtual IQlmLicense QlmLicenseObject
        {
            // Both accessors cast to the concrete QlmLicense, so an object of another IQlmLicense
            // type fails the cast.
            get { return (QlmLicense)lv.QlmLicense; }
            set
            {
                lv.QlmLicense = (QlmLicense)value;
            }
        }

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
        public bool ValidationTimerEnabled
        {
            get { return _validationTimer.Enabled; }
            // Start also sets Enabled to true; setting false stops the timer and clears Enabled.
            set { if (value == true)_validationTimer.Start(); else { _validationTimer.Stop(); _validationTimer.Enabled = value; } }
        }
        public double ValidationTimerInterval
        {
            // Interval is kept in milliseconds and exposed in minutes: 300000 ms reads as 5.0, and
            // setting 0.5 stores 30000 ms; zero or a negative value throws, because Timer.Interval
            // must be positive.
            get { return this._validationTimer.Interval / (60 * 1000); }
            set { this._validationTimer.Interval = value * (60 * 1000); }
        }
        public int ConcurrentAccessRetries { get { return _concurrentAccessRetries; } set { _concurrentAccessRetries = value; } }
        public bool EnableAutomaticRegistration { get { return _enableAutomaticRegistration; } set { _enableAutomaticRegistration = value; } }
        public int WaitBetweenRetries { get { return _waitBetweenRetries; } set { _waitBetweenRetries = value; } }
        public int RemoveNodeTimeout { get { return _removeNodeTimeout; } set { _removeNodeTimeout = value; } }
        public string DbProvider { get { return _dbProvider; } set { _dbProvider = value; } }

        public string GetFloatingDBProvider()
        {
            return _dbProvider;
        }

        public void SetFloatingDbProvider(string dbp)
        {
            _dbProvider = dbp;
        }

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
            return majorVersion;
        }
        public int GetMinorVersion()
        {
            return minorVersion;
        }

        /// <summary>
        /// Returns -1 counts and false unless a subclass overrides it.
        /// </summary>
        public virtual bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            totalNumLicenses = -1;
            numActiveLicenses = -1;
            errorMsg = string.Empty;

            return false;
        }

        public bool AllowDifferentVersions
        {
            get
            {
                if (null != lv)
                {
                    return lv.AllowDifferentVersions;
                }
                return false;
            }
            set
            {
                if (null != lv)
                {
                    lv.AllowDifferentVersions = value;
                }
            }
        }

        public virtual FloatingDbType DbType { get { return FloatingDbType.OleDb; } }

        /// <summary>
        /// Maps a database kind to a provider name; both SQL Server kinds share one entry, and any
        /// other value gives an empty string.
        /// </summary>
        public static string GetDbProvider(FloatingDbType dbType)
        {
            string ret = string.Empty;

            switch (dbType)
            {
                case FloatingDbType.OleDb:
                    ret = "Microsoft.ACE.OLEDB.12.0";
                    break;
                case FloatingDbType.SqlServer:
                case FloatingDbType.SqlServerExpress:
                    ret = "Microsoft.SQLServer.Management.Sdk.Sfc";
                    break;
                case FloatingDbType.MySql:
                    ret = "MySql.Data.MySqlClient.MySqlConnection";
                    break;
                default:
                    break;
            }


            return ret;
        }

        /// <summary>
        /// The methods from here to IsDbFileValid return failure values (false, Error, -1 or empty)
        /// unless overridden.
        /// </summary>
        public virtual bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
        {
            errorMessage = string.Empty;
            licenseRegistered = false;

            return false;
        }

        public virtual bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            return false;
        }

        public virtual bool UnregisterLicense()
        {
            return false;
        }

        public virtual QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            message = string.Empty;
            return QlmActivationStatus.Error;
        }

        public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            message = string.Empty;
            return false;
        }

        public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            message = string.Empty;
            return QlmActivationStatus.Error;
        }

        public virtual int GetNumberOfRegisteredNodes()
        {
            return -1;
        }
        public virtual string GetActivatedLicenses(out string message)
        {
            message = string.Empty;

            return string.Empty;
        }
        public virtual bool IsDbFileValid(string dbFile)
        {
            return false;
        }

        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location)
        {
            if (lv != null && lv.QlmLicense != null)
            {
                string errorMessage = string.Empty;
                return lv.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out errorMessage);
            }
            return false;
        }

        /// <summary>
        /// Unlike the overload above, this one passes the raw server reply to ParseResults, which
        /// fills errorMessage; the parsed license info is not used afterwards.
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string errorMessage)
        {
            ILicenseInfo info = null;
            bool retval = false;
            errorMessage = string.Empty;

            if (lv != null && lv.QlmLicense != null)
            {
                string _ = string.Empty;
                info = new LicenseInfo();
                retval = lv.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out _);
                //parse results
                lv.QlmLicense.ParseResults(_, ref info, ref errorMessage);
            }
            return retval;
        }


        /// <summary>
        /// Returns Error when no license object is set, NotRegistered when no activation key is
        /// stored, Activated when the server call succeeds and NetworkError when it fails.
        /// </summary>
        public QlmActivationStatus GetFloatingLicenseLocation(string webServiceUrl, out string location, out string errorMessage)
        {
            QlmActivationStatus ret = QlmActivationStatus.Error;

            errorMessage = string.Empty;
            location = string.Empty;

            if (lv != null && lv.QlmLicense != null)
            {
                string types = GetActivationKey();
                if (string.IsNullOrEmpty(types))
                {
                    errorMessage = Resources.Res_Floating_NoLicenseRegistered;
                    ret = QlmActivationStatus.NotRegistered;
                }
                else
                {
                    if (lv.QlmLicense.GetFloatingLicenseLocation(webServiceUrl, types, out location, out errorMessage))
                    {
                        ret = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        ret = QlmActivationStatus.NetworkError;
                    }

                    // The published location is trimmed so that a trailing space or newline does
                    // not break the path comparison in ValidateLicenseLocation.
                    location = location.Trim();
                }
            }

            return ret;
        }

        /// <summary>
        /// Besides the out values, this resets the majorVersion and minorVersion fields to -1.
        /// </summary>
        public virtual bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
        {
            dbPathInDb = string.Empty;
            dbDecryptedPathInDb = string.Empty;
            activationKey = string.Empty;
            majorVersion = -1;
            minorVersion = -1;
            computerKey = string.Empty;
            computerID = string.Empty;
            errorMessage = "Not implemented";

            return false;
        }
        public virtual bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
        {
            dbPathInDb = string.Empty;
            dbDecryptedPathInDb = string.Empty;
            majorVersion = -1;
            activationKey = string.Empty;
            minorVersion = -1;
            computerKey = string.Empty;
            computerID = string.Empty;
            errorMessage = "Not implemented";

            return false;
        }

        /// <summary>
        /// Accepts a database location only if it matches the location published to the server and,
        /// for local files, if the machine's computer ID matches the stored one.
        /// </summary>
        public bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage)
        {
            DateTime _;
            string dbServerLocation = string.Empty;
            bool retVal = false;

            activationStatus = QlmActivationStatus.Error;
            errorMessage = string.Empty;

            // When the server cannot be reached, the result falls back to
            // skipValidationIfNoInternet and no location comparison is made.
            if (lv.QlmLicense.PingEx(string.Empty, out string __, out _))
            {
                activationStatus = GetFloatingLicenseLocation(string.Empty, out dbServerLocation, out errorMessage);
                if (activationStatus == QlmActivationStatus.NotRegistered)
                {
                    // With no stored activation key, this returns before the computer-ID check
                    // below.
                    return false;
                }
                else if (activationStatus == QlmActivationStatus.Activated)
                {
                    if (string.IsNullOrEmpty(dbServerLocation))
                    {
                        errorMessage = Resources.Res_FloatingNotPublishedToServer;
                        retVal = false;
                    }
                    else if (string.Compare(dbServerLocation, dbLocation, true) != 0)
                    {
                        //Dont allow it if its not equal to the server location.
                        //try direct environment path comparison
                        string envdbServerLocation = Environment.ExpandEnvironmentVariables(dbServerLocation);
                        // Both sides are expanded before a second case-insensitive compare, so
                        // "%ProgramData%\db.accdb" on the server matches the same path already
                        // expanded locally.
                        string envdbLocation = Environment.ExpandEnvironmentVariables(dbLocation);
                        if (string.Compare(envdbServerLocation, envdbLocation, true) != 0)
                        {
                            errorMessage = string.Format(Resources.Res_Floating_DbLocationDoesNotMatch, dbServerLocation, dbLocation) + errorMessage;
                            retVal = false;
                        }
                        else
                        {
                            retVal = true;
                        }
                    }
                    else
                    {
                        retVal = true;
                    }
                }
                else if (activationStatus == QlmActivationStatus.NetworkError)
                {
                    // Any other status leaves retVal false with the message from
                    // GetFloatingLicenseLocation.
                    errorMessage = Res.Res_Floating_InternetRequiredToVerifyLisense + errorMessage;
                    retVal = false;
                }
            }
            else
            {
                retVal = skipValidationIfNoInternet;
            }

            // Files on a network share and SQL Server databases are exempt; a local file is bound
            // to the computer whose ID was stored, and a mismatch overrides any earlier success.
            if (DbType != FloatingDbType.SqlServer && !IsNetworkPath(dbLocation))
            {
                //Dont allow it if its not registered to this computer.

                string cid = ((QlmLicense)lv.QlmLicense).GetComputerID(QlmLicenseObject.LicenseBinding);

                // The compare is case-sensitive, so IDs that differ only in letter case still
                // count as a mismatch.
                if (string.Compare(cid, computerID, false) != 0)
                {
                    retVal = false;
                    activationStatus = QlmActivationStatus.EncryptedDataMissmatch;
                    errorMessage = string.Format(Res.EX_LV_OFFLINEFLOATING_FIX, computerID, cid);
                }

            }

            return retVal;
        }

        /// <summary>
        /// Expects an absolute path, since the Uri constructor throws on a relative one; an empty
        /// or null path counts as local.
        /// </summary>
        internal static bool IsNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }

            Uri uri = new Uri(path);

            if (uri.IsUnc)
            {
                return IsNetworkPath(uri);
            }
            else
            {
                // A mapped drive is turned into its UNC form so that a drive mapped back to this
                // machine's own share is still treated as local.
                DriveInfo info = new DriveInfo(path);

                if (info.DriveType == DriveType.Network)
                {
                    string uncPath = ShareCollection.PathToUnc(path);
                    if (!string.IsNullOrEmpty(uncPath))
                    {
                        return IsNetworkPath(new Uri(uncPath));
                    }
                    // A network drive whose UNC form cannot be found is treated as remote.
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// A UNC path is local only when its host is "localhost" or this machine's name; an error
        /// while checking is logged and the path is then treated as remote.
        /// </summary>
        static bool IsNetworkPath(Uri uncPath)
        {
            try
            {
                if (string.Compare(uncPath.Host, "localhost", true) == 0 ||
                    string.Compare(uncPath.Host, Environment.MachineName, true) == 0)
                {
                    QlmLicense.LogEvent("QlmFloatingBase", "QlmFloatingBase.IsNetworkPath", Res.EV_ERROR_NORMAL, string.Format("Path {0} is local.", uncPath.ToString()));
                    return false;
                }
            }
            catch (Exception exc)
            {
                QlmLicense.LogEvent("QlmFloatingBase", "QlmFloatingBase.IsNetworkPath", Res.EV_ERROR_NORMAL, string.Format("Error checking path local. {0}.Reason: {1}", uncPath.ToString(), exc.Message));
            }
            return true;
        }

        /// <summary>
        /// Paths are lowercased and trimmed first; one starting with the QLM_MDB_HEADER prefix maps
        /// to SqlServer, and every other path, with or without an Access extension, maps to OleDb.
        /// </summary>
        public FloatingDbType GuessFloatingDbType(string path)
        {
            path = path.ToLower().Trim();
            if (path.StartsWith(QlmLicense.QLM_MDB_HEADER))
                return FloatingDbType.SqlServer;

            string ext = System.IO.Path.GetExtension(path);
            if ((ext == ".accdb") || (ext == ".mdb"))
                return FloatingDbType.OleDb;

            return FloatingDbType.OleDb;
        }

        public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            // Slot 0 holds the database location, which ReadFloatingLicenseLocation reads back.
            return StoreCookie(floatingLicenseDbPath, 0, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        public virtual bool SetOfflineMode(bool offline, out string errorMessage)
        {
            // Uses the license's maximum offline duration as the requested duration.
            return SetOfflineModeEx(offline, lv.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
        }

        /// <summary>
        /// Needs the node to be activated first; otherwise it returns false with the message from
        /// the activation check.
        /// </summary>
        public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool result = true;

            QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out errorMessage);
            if (status != QlmActivationStatus.AlreadyActivated && status != QlmActivationStatus.Activated)
            {
                return false;
            }

            bool userLevelResult, machineLevelResult;
            if (offline)
            {
                // The requested hours are capped at the license maximum; -1 is below any cap and
                // is stored as is, and HasOfflineExpired later reads -1 as the maximum.
                if (offlineDuration > lv.QlmLicense.FloatingLicenseMaxOfflineDuration)
                {
                    offlineDuration = lv.QlmLicense.FloatingLicenseMaxOfflineDuration;
                }
                // The current auto-registration setting is saved before it is turned off, so that
                // the timer does not re-register the node while it is offline.
                _eareg = EnableAutomaticRegistration;
                result &= StoreCookie(computerID.ToString(), 8, out userLevelResult, out machineLevelResult, out errorMessage);
                EnableAutomaticRegistration = false;
                result &= StoreCookie(offline.ToString(), 1, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreCookie(offlineDuration.ToString(), 7, out userLevelResult, out machineLevelResult, out errorMessage);
                // The keys are stored locally so the node can still present them while offline.
                result &= lv.QlmLicense.StoreKeysEx(activationKey, computerKey, out userLevelResult, out machineLevelResult, out errorMessage);
                // The start time is written last in invariant "MM-dd-yyyy HH:mm:ss" UTC form, the
                // exact format IsNodeOffline parses; IsNodeOffline treats the node as offline only
                // when this slot can be read.
                result &= StoreCookie(DateTime.UtcNow.ToString("MM-dd-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), 4, out userLevelResult, out machineLevelResult, out errorMessage);//Go offline

                // result is the AND of every step, and errorMessage keeps the message of the last
                // step, so it is cleared only when every step succeeded.
                if (result)
                {
                    errorMessage = string.Empty;
                }
            }
            else
            {
                EnableAutomaticRegistration = _eareg;
                // Going online clears the start time, computer ID and duration slots and sets the
                // flag to "False", so IsNodeOffline reads the node as online.
                result &= StoreCookie(string.Empty, 4, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreCookie(string.Empty, 8, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreCookie(string.Empty, 7, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreCookie(false.ToString(), 1, out userLevelResult, out machineLevelResult, out errorMessage);

                if (result)
                {
                    errorMessage = string.Empty;
                }
            }

            return result;
        }

        public virtual bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            return IsNodeOffline(out wasOffline, out errorMessage);
        }

        public virtual bool IsOfflineNode(out bool wasOffline, out string errorMessage)
        {
            return IsNodeOffline(out wasOffline, out errorMessage);
        }

        /// <summary>
        /// Returns true only while the offline flag is "True", a start time is stored and the
        /// period has not expired; wasOffline is true whenever the flag reads true, even after
        /// expiry.
        /// </summary>
        public bool IsNodeOffline(out bool wasOffline, out string message)
        {
            string data = string.Empty;
            bool offline = false;
            message = string.Empty;
            wasOffline = false;

            if (ReadCookie(1, out data))
            {
                try
                {
                    offline = Convert.ToBoolean(data);
                    if (offline)
                    {
                        wasOffline = true;

                        if (ReadCookie(4, out data))
                        {
                            try
                            {
                                DateTime offlineStartDate = DateTime.ParseExact(data, "MM-dd-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                // An empty or non-numeric duration slot keeps the license maximum,
                                // because the conversion error is swallowed.
                                ReadCookie(7, out data);
                                int offlineDuration = lv.QlmLicense.FloatingLicenseMaxOfflineDuration;
                                try { offlineDuration = Convert.ToInt32(data); } catch { }
                                int remainingHours = 0;
                                offline = (HasOfflineExpired(offlineStartDate, offlineDuration, out remainingHours, out message) == false);
                                //The computerID is stored in cookie settings 8
                                ReadCookie(8, out computerID);
                            }
                            catch (Exception exc)
                            {
                                offline = false;
                                QlmLicense.LogEvent("QlmFloatingBase", "QlmFloatingBase.IsNodeOffline", Res.EV_ERROR_HIGH, exc.Message);
                            }
                        }
                        else
                        {
                            offline = false;
                        }
                    }
                }
                catch (Exception exc)
                {
                    offline = false;
                    QlmLicense.LogEvent("QlmFloatingBase", "QlmFloatingBase.IsNodeOffline", Res.EV_ERROR_HIGH, exc.Message);
                }
            }

            // When the node is not validly offline, the validator rechecks the license at startup
            // with the current computer ID, and its results are discarded.
            if (offline == false)
            {
                bool _offline = false;
                string _message = string.Empty;
                lv.ValidateLicenseAtStartup(computerID, ref _offline, ref _message);
            }
            return offline;
        }

        /// <summary>
        /// Remaining hours are rounded up: a 72-hour period with 70.5 hours elapsed gives ceil(1.5)
        /// = 2 and is still valid, while 72.2 hours elapsed gives ceil(-0.2) = 0 and counts as
        /// expired.
        /// </summary>
        protected bool HasOfflineExpired(DateTime offlineStartDate, int offlineDuration, out int remainingHours, out string errorMessage)
        {
            bool expired = false;
            remainingHours = -1;
            errorMessage = string.Empty;

            try
            {
                if (offlineDuration == -1)
                {
                    offlineDuration = lv.QlmLicense.FloatingLicenseMaxOfflineDuration;
                }

                TimeSpan ts = DateTime.UtcNow - offlineStartDate;
                decimal d = (decimal)(offlineDuration - ts.TotalHours);
                remainingHours = (int)Math.Ceiling(d);
                expired = (remainingHours <= 0);

                if (expired)
                {
                    // The expiry message shows the overdue hours as a positive number.
                    errorMessage = string.Format(Resources.Res_Floating_OfflineLicense_Expired, Math.Abs(remainingHours));
                }
                else
                {
                    errorMessage = string.Format(Resources.Res_Floating_OfflineLicense_Ok, remainingHours);
                }
            }
            catch (Exception exc)
            {
                // A failure here counts as not expired.
                expired = false;
                QlmLicense.LogEvent("QlmFloatingBase", "QlmFloatingBase.HasOfflineExpired", Res.EV_ERROR_NORMAL, exc.Message);
            }

            return expired;
        }

        /// <summary>
        /// Writes one indexed slot under a fixed tag; the out flags report the user-level and
        /// machine-level stores separately.
        /// </summary>
        private bool StoreCookie(string data, int index, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            errorMessage = string.Empty;
            machineLevelResult = userLevelResult = false;
            return lv.QlmLicense.StoreCookie(data, "FXXZ", index, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
        {
            return ReadCookie(0, out floatingLicenseDbPath);
        }

        /// <summary>
        /// Reports success only when the read produced non-empty text, so an empty slot is treated
        /// the same as a missing one.
        /// </summary>
        private bool ReadCookie(int index, out string data)
        {
            data = string.Empty;

            ((QlmLicense)lv.QlmLicense).ReadCookie("FXXR", index, out data);
            return (data.Length > 0);
        }

        /// <summary>
        /// The per-user and per-node user-data methods return false with "Not implemented" unless
        /// overridden.
        /// </summary>
        public virtual bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = "Not implemented";

            return false;
        }

        public virtual bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = "Not implemented";

            return false;
        }

        public virtual bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = "Not implemented";

            return false;
        }

        public virtual bool SetUserData1PerNode(string userData1, string nodeName, out string errorMsg)
        {
            errorMsg = "Not implemented";

            return false;
        }

        #endregion

        #region Additional methods

        #region Encryption

        /// <summary>
        /// When the license has no encryption algorithm set, the text is returned unchanged;
        /// otherwise it is converted with the communication key using Unicode text, as
        /// EncryptUserData does in the other direction.
        /// </summary>
        internal string DecryptUserData(string userData)
        {
            if (EncryptionAlgorithm.NONE != lv.QlmLicense.EncryptionAlgorithm)
                return IsLangResource.GetResource(userData, lv.QlmLicense.CommunicationEncryptionKey, Encoding.Unicode);

            return userData;
        }

        internal string EncryptUserData(string userData)
        {
            if (EncryptionAlgorithm.NONE != lv.QlmLicense.EncryptionAlgorithm)
                return IsLangResource.SetResource(userData, lv.QlmLicense.CommunicationEncryptionKey, Encoding.Unicode);

            return userData;
        }
        #endregion

        /// <summary>
        /// Throws only when the store call returns true but neither the user-level nor the
        /// machine-level store succeeded; a false return from the store is ignored.
        /// </summary>
        protected void StoreFloatingLicenseLocation()
        {
            bool user, machine;
            string error;
            if (StoreFloatingLicenseLocation(dbPath, out user, out machine, out error))
            {
                if ((user == false) && (machine == false))
                {
                    throw (new Exception(string.Format(Resources.Res_Floating_ErrorStoringDbLocation, dbPath, error)));
                }
            }
        }

        #endregion
    }
}
