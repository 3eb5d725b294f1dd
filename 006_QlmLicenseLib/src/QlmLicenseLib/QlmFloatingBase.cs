/*
 * Provides the shared base for floating license managers. It keeps protected license state:
 * activation and computer keys, computer ID, versions and node name. The database operations are
 * virtual methods that return default values. A timer started in the constructor calls
 * IsNodeOffline, IsFloatingLicenseActivated and ActivateFloatingLicense on each tick, and raises
 * the violation event when the node cannot hold a license. Offline mode is stored as numbered
 * cookie slots in the "floating" group of the QlmLicense held by licenseValidator:
 * SetOfflineModeEx writes them and IsNodeOffline reads them back. The timer, cookie and location
 * members dereference licenseValidator without a null check, so it must be assigned before they
 * run.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Text;
using System.IO;
using System.Globalization;
using System.Timers;
using System.Data.Common;
using System.ComponentModel;
using Bratelor.QlmLicenseLib.Helper;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Carries the activation status and message passed to floating license violation handlers;
    /// both properties are settable after construction.
    /// </summary>
    [Guid("54AD5651-9810-4B4E-8A4E-07B4ADEB2311")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    public class QlmFloatingLicenseViolationEventArgs : EventArgs, IQlmFloatingLicenseViolationEventArgs
    {
        private QlmActivationStatus _status = QlmActivationStatus.Undefined;
        private string _errorMessage = String.Empty;

        /// <summary>
        /// The parameter named _status shadows the field, which is why the assignments go through
        /// this.
        /// </summary>
        public QlmFloatingLicenseViolationEventArgs(QlmActivationStatus _status, string errorMessage)
        {
            this._status = _status;
            this._errorMessage = errorMessage;
        }

        public QlmActivationStatus Status
        {
            get { return this._status; }
            set { this._status = value; }
        }

        public string ErrorMessage
        {
            get { return this._errorMessage; }
            set { this._errorMessage = value; }
        }
    }

    /// <summary>
    /// Base implementation of the floating license manager: it holds the validation timer, the
    /// violation event, offline-mode cookie handling and location checks, while every database
    /// operation is a virtual default.
    /// </summary>
    [Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    [DesignTimeVisible(false)]
    [ProgId("Bratelor.QlmFloatingBase")]
    public class QlmFloatingBase : IQlmFloatingLicenseMgr
    {
        private const string TAG = "QlmFloatingBase";
        /// <summary>
        /// Slot indexes passed with the "floating" group to QlmLicense.StoreCookie and ReadCookie;
        /// each index holds one value, and the same index must be used for writing and reading.
        /// </summary>
        private const int COOKIE_LOCATION = 0;
        private const int COOKIE_OFFLINE_MODE = 1;
        private const int COOKIE_OFFLINE_STARTDATE = 2;
        private const int COOKIE_OFFLINE_DURATION = 3;
        private const int COOKIE_ACTIVE_DATE = 4;
        private const string PUBLIC_KEY_2048 = "<RSAKeyValue>RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
        private const string PUBLIC_KEY_4096 = "<RSAKeyValue><Modulus>upjybG5w9jD/gbfuQhXUXuQD8MsuJPadj+cpa6QM6TL8+Li0Ew+iJvIq8o2h5UCYRlg9kZoorHLJ3HItz1YSLTfoXk1aUOHJPY7O4GlMJYsaGAQ83kyE/+7jp37qr0bevgpC8g813GdK4oleUOKZoUNcuEbw3++B1GO4RCOsvi0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        protected const string USERDATA_SEPARATOR = "::";
        protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// Twelve-hour clock with an AM/PM designator and milliseconds; SetOfflineModeEx writes the
        /// offline start date with this format and the invariant culture, and IsNodeOffline parses
        /// it with the same pair, so changing either side makes the parse fail and the node reads
        /// as not offline.
        /// </summary>
        protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";


        /// <summary>
        /// Drives OnTimedEvent; the interval is in milliseconds here but is exposed in seconds
        /// through ValidationTimerInterval.
        /// </summary>
        private System.Timers.Timer _TimerValidation = null;
        private int _concurrentAccessRetries = 5;
        private bool _enableAutomaticRegistration = true;
        /// <summary>
        /// Holds the value EnableAutomaticRegistration had before SetOfflineModeEx turned it off,
        /// so going back online can restore it.
        /// </summary>
        private bool _enableAutomaticRegistrationPrevVal = true;

        private int _waitBetweenRetries = 50;
        private int _removeNodeTimeout = -1;
        private string _dbProvider = String.Empty;

        private QlmWebServiceUtils _QlmWebServiceUtils = new QlmWebServiceUtils();

        protected string activationKey = String.Empty;
        protected string computerKey = String.Empty;
        protected string computerID = String.Empty;

        protected int majorVersion = -1;
        protected int minorVersion = -1;

        protected string dbPath = String.Empty;
        protected string computerName = String.Empty;
        protected string _nodeName = String.Empty;

        /// <summary>
        /// Source of the QlmLicense used for cookies, pings, keys and computer IDs; this class
        /// never assigns it, so it must be set before any member that reaches through it.
        /// </summary>
        protected QlmFloatingLicenseValidator licenseValidator = null;

        /// <summary>
        /// Starts the validation timer immediately, so the first tick fires 20 seconds after
        /// construction whether or not the node name or validator are set yet; a failure in that
        /// tick is caught and logged by OnTimedEvent.
        /// </summary>
        internal QlmFloatingBase()
        {
            _TimerValidation = new System.Timers.Timer();
            _TimerValidation.Elapsed += new ElapsedEventHandler(OnTimedEvent);
            _TimerValidation.Interval = 20 * 1000;
            _TimerValidation.Enabled = true;

        }

        /// <summary>
        /// Periodic check run on a timer thread. It stays silent while the node is validly offline,
        /// otherwise confirms or retries activation, and raises the violation event when activation
        /// fails or the license or database is unusable.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            try
            {
                // The timer is halted while the check runs so a slow database call cannot overlap
                // the next tick; the finally block restarts it on every path, including the early
                // returns.
                _TimerValidation.Enabled = false;
                _TimerValidation.Stop();

                bool offlineExpired;
                string offlineExpiredMsg = String.Empty;
                String msg = String.Empty;


                // IsNodeOffline returns true only while an offline period is recorded and not yet
                // expired. It returns false with offlineExpired set to true when offline mode was
                // recorded but has run out or could not be read.
                if (IsNodeOffline(out offlineExpired, out offlineExpiredMsg))
                {
                    return;
                }


                // SetOfflineModeEx turns automatic registration off when going offline. With it
                // off, the check continues only when a recorded offline period has lapsed, so the
                // node can be moved back online.
                if (!_enableAutomaticRegistration)
                {
                    if (!offlineExpired)
                        return;
                }


                // Three outcomes follow. If the node is activated and an offline period had
                // lapsed, offline mode is cleared and handlers are told. If the status is a
                // transient one, activation is retried and only a failure is reported. For the
                // database and license errors DbNoLicense, DbNotFound, DbPathMismatch and
                // InvalidLicense, the status is reported without retrying.
                QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out msg);
                if (status == QlmActivationStatus.Activated || status == QlmActivationStatus.AlreadyActivated)
                {
                    if (offlineExpired)
                    {
                        // The duration argument is ignored when going online; this also restores
                        // EnableAutomaticRegistration to its pre-offline value.
                        SetOfflineModeEx(false, -1, out msg); //we set the mode back to normal
                        QlmFloatingLicenseViolationEventArgs args = new QlmFloatingLicenseViolationEventArgs(status, msg);
                        OnQlmFloatingLicenseViolation(args);
                    }
                }
                else if (status != QlmActivationStatus.DbNoLicense && status != QlmActivationStatus.DbNotFound &&
                    status != QlmActivationStatus.DbPathMismatch && status != QlmActivationStatus.InvalidLicense)
                {
                    status = ActivateFloatingLicense(_nodeName, out msg);
                    if (status == QlmActivationStatus.Activated || status == QlmActivationStatus.AlreadyActivated)
                    {
                    }
                    else
                    {
                        QlmFloatingLicenseViolationEventArgs args = new QlmFloatingLicenseViolationEventArgs(status, msg);
                        OnQlmFloatingLicenseViolation(args);
                    }
                }
                else
                {
                    // When a lapsed offline period is the underlying cause, the reported status
                    // and message describe that expiry rather than the database error.
                    if (offlineExpired)
                    {
                        msg = offlineExpiredMsg;
                        status = QlmActivationStatus.OfflineLicenseExpired;
                    }
                    QlmFloatingLicenseViolationEventArgs args = new QlmFloatingLicenseViolationEventArgs(status, msg);
                    OnQlmFloatingLicenseViolation(args);
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failing check never ends the timer
                // thread or stops later ticks.
                QlmLicense.LogEvent(1, 15, TAG, ex.Message);
            }
            finally
            {
                _TimerValidation.Enabled = true;
                _TimerValidation.Start();
            }
        }

        /// <summary>
        /// Backing delegate for both public event wrappers; it is null while no handler is
        /// subscribed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        QlmFloatingLicenseEventHandler m_QlmFloatingLicenseViolationEvent;
        public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent
        {
            add
            {
                // Lock-free subscribe: Delegate.Combine builds a new delegate from the snapshot,
                // and CompareExchange stores it only if the field still equals that snapshot;
                // otherwise the loop retries with the value another thread wrote.
                QlmFloatingLicenseEventHandler prev = m_QlmFloatingLicenseViolationEvent;
                QlmFloatingLicenseEventHandler curr;
                do
                {
                    curr = prev;
                    QlmFloatingLicenseEventHandler next = (QlmFloatingLicenseEventHandler)Delegate.Combine(curr, value);
                    prev = System.Threading.Interlocked.CompareExchange(ref m_QlmFloatingLicenseViolationEvent, next, curr);
                } while (prev != curr);
            }
            remove
            {
                // Same compare-and-swap retry as add, using Delegate.Remove; removing a handler
                // that is not subscribed leaves the delegate unchanged.
                QlmFloatingLicenseEventHandler prev = m_QlmFloatingLicenseViolationEvent;
                QlmFloatingLicenseEventHandler curr;
                do
                {
                    curr = prev;
                    QlmFloatingLicenseEventHandler next = (QlmFloatingLicenseEventHandler)Delegate.Remove(curr, value);
                    prev = System.Threading.Interlocked.CompareExchange(ref m_QlmFloatingLicenseViolationEvent, next, curr);
                } while (prev != curr);
            }
        }

        /// <summary>
        /// Alternate event name sharing the same backing delegate. Add subscribes directly when no
        /// handler exists; otherwise it locks the current delegate and repeats the null check
        /// before subscribing.
        /// </summary>
        public event QlmFloatingLicenseEventHandler OnFloatingLicenseViolation
        {
            add
            {
                if (m_QlmFloatingLicenseViolationEvent == null)
                    QlmFloatingLicenseViolationEvent += value;
                else
                {
                    lock (m_QlmFloatingLicenseViolationEvent)
                    {
                        if (m_QlmFloatingLicenseViolationEvent == null)
                            QlmFloatingLicenseViolationEvent += value;
                    }
                }
            }
            remove
            {
                // Nothing is subscribed, so there is nothing to remove.
                if (m_QlmFloatingLicenseViolationEvent == null)
                    return;
                else
                {
                    lock (m_QlmFloatingLicenseViolationEvent)
                    {
                        QlmFloatingLicenseViolationEvent -= value;
                    }
                }
            }
        }

        /// <summary>
        /// Handlers receive a new args object copied from e, so a handler that changes Status or
        /// ErrorMessage does not alter the caller's instance.
        /// </summary>
        protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e)
        {
            if (m_QlmFloatingLicenseViolationEvent != null)
            {
                m_QlmFloatingLicenseViolationEvent(this, new QlmFloatingLicenseViolationEventArgs(e.Status, e.ErrorMessage));
            }
        }

        #region Registration Methods

        /// <summary>
        /// These getters return the protected fields as they stand: empty strings and -1 until
        /// something assigns them.
        /// </summary>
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

        #endregion

        /// <summary>
        /// Base default reports failure with both counts at -1 and an empty message.
        /// </summary>
        public virtual bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            totalNumLicenses = -1;
            numActiveLicenses = -1;
            errorMsg = String.Empty;
            return false;
        }

        #region Add and delete DB Methods

        public virtual FloatingDbType DbType
        {
            get { return FloatingDbType.DbXml; }
        }

        /// <summary>
        /// Maps a database type to an OLE DB provider name. DbMsAccess and DbMsAccess32 share the
        /// Jet provider. DbXml and any unlisted type give an empty string.
        /// </summary>
        public static string GetDbProvider(FloatingDbType dbType)
        {
            string dbProvider = String.Empty;

            switch (dbType)
            {
                case FloatingDbType.DbSql:
                    dbProvider = "sqloledb";
                    break;
                case FloatingDbType.DbMsAccess32:
                case FloatingDbType.DbMsAccess:
                    dbProvider = "Microsoft.Jet.OLEDB.4.0";
                    break;
                case FloatingDbType.DbMsAccess64:
                    dbProvider = "Microsoft.ACE.OLEDB.12.0";
                    break;
            }
            return dbProvider;
        }

        /// <summary>
        /// Base default: reports failure and no registered license; the timer and location checks
        /// depend on the overriding implementations of these virtual database methods.
        /// </summary>
        public virtual bool InitializeDb(string dbPath,
                                           string dbPassword,
                                           bool registerDb,
                                           out bool licenseRegistered,
                                           out string errorMessage)
        {
            errorMessage = String.Empty;
            licenseRegistered = false;
            return false;
        }

        /// <summary>
        /// Call to register the new value in the database.
        /// </summary>
        /// <param name="activationKey">The activation key</param>
        /// <param name="computerKey">The computer key</param>
        /// <param name="computerID">The computer ID</param>
        public virtual bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            return false;
        }

        public virtual bool UnregisterLicense()
        {
            return false;
        }

        /// <summary>
        /// Base returns Undefined, which the timer treats as a transient state and answers by
        /// calling ActivateFloatingLicense.
        /// </summary>
        public virtual QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            message = String.Empty;
            return QlmActivationStatus.Undefined;
        }


        public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            message = String.Empty;
            return false;
        }

        public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            message = String.Empty;
            return QlmActivationStatus.Undefined;
        }

        /// <summary>
        /// Base returns -1 to signal that the count is unknown.
        /// </summary>
        public virtual int GetNumberOfRegisteredNodes()
        {
            return -1;
        }

        public virtual string GetActivatedLicenses(out string message)
        {
            message = String.Empty;
            return String.Empty;

        }

        public virtual bool IsDbFileValid(string dbFile)
        {
            return false;
        }

        /// <summary>
        /// Returns false when no validator or QlmLicense is available; otherwise the result is
        /// whether the server call succeeded, and the server response is discarded.
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location)
        {
            bool bRtn = (licenseValidator != null && licenseValidator.QlmLicense != null);

            if (bRtn)
            {
                string results = String.Empty;
                bRtn = licenseValidator.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out results);
            }
            return bRtn;
        }

        /// <summary>
        /// Same as the overload above, but the server response is parsed so any server-side error
        /// text reaches errorMessage; the parsed license info is not kept.
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string errorMessage)
        {
            bool bRtn = false;
            errorMessage = String.Empty;

            if (licenseValidator != null && licenseValidator.QlmLicense != null)
            {
                string results = String.Empty;
                bRtn = licenseValidator.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out results);
                ILicenseInfo licenseInfo = new LicenseInfo();
                licenseValidator.QlmLicense.ParseResults(results, ref licenseInfo, ref errorMessage);

            }
            return bRtn;
        }

        

        /// <summary>
        /// Result: Undefined when no validator is available, NotActivated when no activation key is
        /// held, and otherwise Activated or InvalidLicense depending on whether the server lookup
        /// succeeded.
        /// </summary>
        public QlmActivationStatus GetFloatingLicenseLocation(string webServiceUrl, out string location, out string errorMessage)
        {
            QlmActivationStatus status = QlmActivationStatus.Undefined;
            location = String.Empty;
            errorMessage = String.Empty;

            if (licenseValidator != null && licenseValidator.QlmLicense != null)
            {
                string activationKey = GetActivationKey();
                // An empty activation key means no floating license has been recorded, so the
                // server is not queried.
                bool found = String.IsNullOrEmpty(activationKey) == false;
                if (!found)
                {
                    errorMessage = Resources.COULD_NOT_FIND_FLOATING_LICENSE;
                    status = QlmActivationStatus.NotActivated;
                }
                else
                {
                    bool result = licenseValidator.QlmLicense.GetFloatingLicenseLocation(webServiceUrl, activationKey, out location, out errorMessage);
                    if (result)
                        status = QlmActivationStatus.Activated;
                    else
                        status = QlmActivationStatus.InvalidLicense;

                    // Surrounding whitespace in the server value is removed so the location
                    // comparison in ValidateLicenseLocation matches exact paths.
                    location = location.Trim();
                }

            }

            return status;
        }

        /// <summary>
        /// Base default clears every output and also resets the protected majorVersion and
        /// minorVersion fields to -1, because this signature has no version outputs.
        /// </summary>
        public virtual bool GetDbData(out string dbPathInDb,
                                      out string dbDecryptedPathInDb,
                                      out string activationKey,
                                      out string computerKey,
                                      out string computerID,
                                      out string errorMessage)
        {
            dbPathInDb = String.Empty;
            dbDecryptedPathInDb = String.Empty;
            activationKey = String.Empty;
            computerKey = String.Empty;
            computerID = String.Empty;
            majorVersion = -1;
            minorVersion = -1;
            errorMessage = "GetDbData is not implemented in the base class.";

            return false;
        }

        public virtual bool GetDbDataEx1(out string dbPathInDb,
                                      out string dbDecryptedPathInDb,
                                      out string activationKey,
                                      out string computerKey,
                                      out string computerID,
                                      out int majorVersion,
                                      out int minorVersion,
                                      out string errorMessage)
        {
            dbPathInDb = String.Empty;
            dbDecryptedPathInDb = String.Empty;
            activationKey = String.Empty;
            computerKey = String.Empty;
            computerID = String.Empty;
            majorVersion = -1;
            minorVersion = -1;
            errorMessage = "GetDbDataEx1 is not implemented in the base class.";
            return false;
        }

        /// <summary>
        /// Checks the database location against the one published on the server, then, for file
        /// databases on a local path, checks that this machine's computer ID matches the stored
        /// one. The second check runs even with no internet and can overturn a passing result.
        /// </summary>
        public bool ValidateLicenseLocation(string dbLocation,
                                            bool skipValidationIfNoInternet,
                                            out QlmActivationStatus activationStatus,
                                            out string errorMessage)
        {
            bool bRtn = false;
            activationStatus = QlmActivationStatus.Undefined;
            errorMessage = String.Empty;

            string value;
            DateTime utcNow;
            string err;
            // Ping with an empty URL; the returned time is not used, only reachability matters.
            bool hasInternet = licenseValidator.QlmLicense.PingEx(String.Empty, out err, out utcNow);

            if (hasInternet)
            {
                // NotActivated returns immediately and skips the computer ID check; other
                // statuses, including Undefined, leave bRtn false and fall through.
                activationStatus = GetFloatingLicenseLocation(string.Empty, out value, out errorMessage);
                if (activationStatus == QlmActivationStatus.NotActivated)
                    return false;
                if (activationStatus == QlmActivationStatus.Activated)
                {
                    if (String.IsNullOrEmpty(value))
                    {
                        errorMessage = Resources.COULD_NOT_FIND_LOCATION_ON_SERVER;
                        bRtn = false;
                    }
                    else
                    {
                        // The comparison ignores case and is retried after environment expansion.
                        // For example, a server value of %PROGRAMDATA%\floating.xml matches
                        // C:\programdata\floating.xml on a machine whose ProgramData folder is
                        // C:\ProgramData.
                        if (String.Compare(value, dbLocation, true) != 0)
                        {
                            string value1 = Environment.ExpandEnvironmentVariables(value);
                            string dbLocation1 = Environment.ExpandEnvironmentVariables(dbLocation);

                            if (String.Compare(value1, dbLocation1, true) != 0)
                            {
                                // The location text is placed first, ahead of any message the
                                // server lookup produced.
                                errorMessage = String.Format(Resources.LOCATION_MISMATCH, value, dbLocation) + errorMessage;
                                bRtn = false;
                            }
                            else
                            {
                                bRtn = true;
                            }
                        }
                        else
                        {
                            bRtn = true;
                        }
                    }
                }
                else if (activationStatus == QlmActivationStatus.InvalidLicense)
                {
                    errorMessage = "The floating license location does not match the server value. " + errorMessage;
                    bRtn = false;
                }

            }
            else
            {
                // Offline machines pass or fail only by the caller's choice, but the computer ID
                // check below still applies.
                bRtn = skipValidationIfNoInternet;
            }

            //additional check for file based db, like xml and MS Access file
            if (DbType != FloatingDbType.DbSql)
            {
                // A local file path means the database lives on this machine, so the computer that
                // activated it must be this one. The override uses case-sensitive comparison and
                // replaces the status with DbPathMismatch.
                if (!IsRemoteDbPath(dbLocation))
                {
                    //we are on same computer
                    string computerID = licenseValidator.QlmLicense.GetComputerID(QlmLicenseObject.LicenseBinding);
                    if (String.Compare(computerID, this.computerID, false) != 0)
                    {
                        bRtn = false;
                        activationStatus = QlmActivationStatus.DbPathMismatch;
                        errorMessage = string.Format("The floating license was activated on computer {0} but you are currently on computer {1}", this.computerID, computerID);
                    }
                }
            }
            return bRtn;
        }

        /// <summary>
        /// Decides whether a file path points to another machine: UNC paths are judged by host
        /// name, and mapped network drives are converted to UNC first. A mapped drive that cannot
        /// be converted counts as remote, and any other drive type counts as local.
        /// </summary>
        internal static bool IsRemoteDbPath(string filePath)
        {
            if (String.IsNullOrEmpty(filePath))
                return false;
            // The Uri constructor requires an absolute path; a relative path throws
            // UriFormatException.
            Uri uri = new Uri(filePath);
            if (uri.IsUnc)
            {
                return UriIsRemote(uri);
            }
            else
            {
                // DriveInfo takes the root of the given path, so only the drive letter matters for
                // the type check.
                DriveInfo driveInfo = new DriveInfo(filePath);
                if (driveInfo.DriveType == DriveType.Network)
                {
                    string uncPath = ShareCollection.PathToUnc(filePath);
                    if (!String.IsNullOrEmpty(uncPath))
                    {
                        Uri uncUri = new Uri(uncPath);
                        return UriIsRemote(uncUri);
                    }
                    else
                        return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// A host of localhost or this machine's name is local, checked without regard to case. For
        /// example, on a machine named MYPC, \\mypc\share\db.xml is local and \\server\share\db.xml
        /// is remote. If the check throws, the path is logged and treated as remote.
        /// </summary>
        private static bool UriIsRemote(Uri uri)
        {
            try
            {
                if (String.Compare(uri.Host, "localhost", true) == 0 || String.Compare(uri.Host, System.Environment.MachineName, true) == 0)
                {
                    QlmLicense.LogEvent(4, 180,
                        TAG, String.Format("IsFileRemote: The path {0} was detected as local.", uri.ToString()));
                    return false;
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent(4, 185, TAG,
                    String.Format("IsFileRemote: Exception checking path {0}. Error: {1}", uri.ToString(), ex.Message));
            }
            return true;
        }

        /// <summary>
        /// Guesses the database type from the path: a connection string starting with "data
        /// source=" is SQL, and an .mdb or .accdb extension is Access. Everything else, including
        /// paths with no extension, is treated as XML.
        /// </summary>
        public FloatingDbType GuessFloatingDbType(string path)
        {
            // Lowercasing lets the prefix and extension checks ignore case, so "Data
            // Source=srv;Initial Catalog=x" yields DbSql.
            path = path.ToLower().Trim();

            if (path.StartsWith("data source="))
                return FloatingDbType.DbSql;
            string ext = Path.GetExtension(path);
            if (ext == ".mdb" || ext == ".accdb")
            {
                return FloatingDbType.DbMsAccess;
            }
            return FloatingDbType.DbXml;
        }

        /// <summary>
        /// Writes the path into cookie slot COOKIE_LOCATION; ReadFloatingLicenseLocation reads the
        /// same slot.
        /// </summary>
        public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath,
                                                            out bool userLevelResult,
                                                            out bool machineLevelResult,
                                                            out string errorMessage)
        {
            return StoreCookie(floatingLicenseDbPath,
                                COOKIE_LOCATION,
                                out userLevelResult,
                                out machineLevelResult,
                                out errorMessage);
        }

        /// <summary>
        /// Uses the license's maximum offline duration as the requested duration.
        /// </summary>
        public virtual bool SetOfflineMode(bool offline, out string errorMessage)
        {
            return SetOfflineModeEx(offline, licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
        }


        /// <summary>
        /// Switches the node into or out of offline mode by writing the offline cookies. The node
        /// must currently be activated, otherwise it returns false with the message from the
        /// activation check. Going offline also stores the activation and computer keys so the
        /// license can be checked without a connection.
        /// </summary>
        public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool result = true;
            QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out errorMessage);
            if (status != QlmActivationStatus.Activated && status != QlmActivationStatus.AlreadyActivated)
            {
                //we just return false and let the errorMessage...
                return false;
            }

            if (offline)
            {
                // Requests above the maximum are clamped. For example, with a maximum of 72 and a
                // request of 100, 72 is stored. Durations are compared with elapsed hours in
                // HasOfflineExpired.
                if (offlineDuration > licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration)
                    offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
                // Automatic registration is saved and turned off so the timer stops trying to
                // reactivate while the node is away; going online restores the saved value.
                _enableAutomaticRegistrationPrevVal = EnableAutomaticRegistration;
                EnableAutomaticRegistration = false;
                bool userLevelResult;
                bool machineLevelResult;

                // Each store uses the non-short-circuit &=, so every write is attempted even after
                // one fails. errorMessage holds whatever the last call left, and it is cleared
                // only when all writes succeed.
                result &= StoreCookie(offline.ToString(), COOKIE_OFFLINE_MODE,
                                    out userLevelResult,
                                    out machineLevelResult,
                                    out errorMessage);

                // The start time is UTC in DATE_FORMAT with the invariant culture, matching the
                // ParseExact call in IsNodeOffline and the UtcNow subtraction in
                // HasOfflineExpired.
                result &= StoreCookie(DateTime.UtcNow.ToString(DATE_FORMAT, CultureInfo.InvariantCulture), COOKIE_OFFLINE_STARTDATE,
                                    out userLevelResult,
                                    out machineLevelResult,
                                    out errorMessage);

                result &= StoreCookie(offlineDuration.ToString(), COOKIE_OFFLINE_DURATION,
                                    out userLevelResult,
                                    out machineLevelResult,
                                    out errorMessage);

                // The slot named COOKIE_ACTIVE_DATE receives the computer ID, which IsNodeOffline
                // reads back into the computerID field.
                result &= StoreCookie(computerID.ToString(), COOKIE_ACTIVE_DATE,
                                    out userLevelResult,
                                    out machineLevelResult,
                                    out errorMessage);

                //Also save the activation keys in case the computer is not connected to internet
                result &= licenseValidator.QlmLicense.StoreKeysEx(activationKey,
                                                   computerKey,
                                                   out userLevelResult,
                                                   out machineLevelResult,
                                                   out errorMessage);

                if (result)
                {
                    errorMessage = String.Empty;
                }

            }
            else
            {
                // Restores whatever automatic registration setting was saved when the node went
                // offline; it starts as true if the node was never put offline through this
                // instance.
                EnableAutomaticRegistration = _enableAutomaticRegistrationPrevVal;

                bool userLevelResult;
                bool machineLevelResult;

                result &= StoreCookie(offline.ToString(), COOKIE_OFFLINE_MODE,
                                   out userLevelResult,
                                   out machineLevelResult,
                                   out errorMessage);

                // The remaining slots are written as empty strings, which ReadCookie reports as
                // not found.
                result &= StoreCookie(String.Empty, COOKIE_OFFLINE_STARTDATE,
                                   out userLevelResult,
                                   out machineLevelResult,
                                   out errorMessage);

                result &= StoreCookie(String.Empty, COOKIE_OFFLINE_DURATION,
                                   out userLevelResult,
                                   out machineLevelResult,
                                   out errorMessage);
                result &= StoreCookie(String.Empty, COOKIE_ACTIVE_DATE,
                                   out userLevelResult,
                                   out machineLevelResult,
                                   out errorMessage);

                if (result)
                {
                    errorMessage = String.Empty;
                }
            }

            return result;
        }

        /// <summary>
        /// IsOffline and IsOfflineNode both delegate to IsNodeOffline with the same arguments.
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
        /// Returns true only when the offline-mode cookie reads true, a start date is stored and
        /// parses, and the stored duration has not run out. wasOffline is true whenever the mode
        /// cookie reads true, so it stays true even when the offline period has expired or its data
        /// is unreadable.
        /// </summary>
        public bool IsNodeOffline(out bool wasOffline, out string message)
        {
            bool result = false;
            string temp;
            // This initial value is overwritten by HasOfflineExpired and is not used afterwards.
            int maxOfflineDaysAllowed = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
            wasOffline = false;
            message = String.Empty;

            // An empty or missing mode cookie leaves the result false, meaning not offline, with
            // no message.
            if (ReadCookie(out temp, COOKIE_OFFLINE_MODE))
            {
                try
                {
                    result = Convert.ToBoolean(temp);
                    if (result)
                    {
                        wasOffline = true;
                        if (ReadCookie(out temp, COOKIE_OFFLINE_STARTDATE))
                        {
                            try
                            {
                                // A stored date that does not match DATE_FORMAT throws here; the
                                // inner catch treats that as not offline and logs it.
                                DateTime startDate = DateTime.ParseExact(temp, DATE_FORMAT, CultureInfo.InvariantCulture);
                                // If the duration slot is empty or not a number, the conversion
                                // below throws and the maximum offline duration is used instead.
                                ReadCookie(out temp, COOKIE_OFFLINE_DURATION);
                                int durationAllowed = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
                                try
                                {
                                    durationAllowed = Convert.ToInt32(temp);
                                }
                                catch { }

                                // The remaining-time out value is not used here; message receives
                                // the expiry or time-left text.
                                result = !HasOfflineExpired(startDate, durationAllowed, out maxOfflineDaysAllowed, out message);

                                // The computerID field is replaced with the value saved when the
                                // node went offline, so later location checks compare against it.
                                ReadCookie(out computerID, COOKIE_ACTIVE_DATE);
                            }

                            catch (Exception ex)
                            {
                                result = false;
                                QlmLicense.LogEvent(1, 10, TAG, ex.Message);
                            }
                        }
                        else
                            result = false;
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    QlmLicense.LogEvent(1, 5, TAG, ex.Message);
                }
            }

            // While validly offline, the license is validated locally with the stored computer ID;
            // the outcome and error text are ignored.
            if (result)
            {
                bool validatedNow = false;
                string valError = String.Empty;
                licenseValidator.ValidateLicenseAtStartup(computerID,
                      ref validatedNow,
                      ref valError);
            }


            return result;
        }

        /// <summary>
        /// Computes the remaining hours as the duration minus the hours elapsed since the UTC
        /// start, rounded up, and reports expiry when that is zero or less. For example, a duration
        /// of 72 after 10.5 hours gives 61.5, rounded to 62, so not expired; after 80 hours it
        /// gives -8, so expired, with 8 in the message.
        /// </summary>
        protected bool HasOfflineExpired(DateTime offlineStartDate,
                                            int offlineDuration,
                                            out int remainingHours,
                                            out string errorMessage)
        {
            bool result = false;
            remainingHours = -1;
            errorMessage = String.Empty;

            try
            {
                // A duration of -1 means that the license's maximum offline duration applies.
                if (offlineDuration == -1)
                {
                    offlineDuration = licenseValidator.QlmLicense.FloatingLicenseMaxOfflineDuration;
                }
                TimeSpan ts = DateTime.UtcNow - offlineStartDate;
                decimal rem = (decimal)(offlineDuration - ts.TotalHours);
                remainingHours = (int)Math.Ceiling(rem);
                result = remainingHours <= 0 ? true : false;
                if (result)
                    errorMessage = String.Format(Resources.OFFLINE_EXPIRED_N_DAYS_AGO, Math.Abs(remainingHours));
                else
                    errorMessage = String.Format(Resources.OFFLINE_WILL_EXPIRE_IN_N_DAYS, remainingHours);

            }
            catch (Exception ex)
            {
                // If the calculation fails, the period is treated as not expired and the failure
                // is logged.
                result = false;
                QlmLicense.LogEvent(1, 20, TAG, ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Every floating cookie is stored under the "floating" group name, and cookieType selects
        /// the slot; ReadCookie must use the same group.
        /// </summary>
        private bool StoreCookie(string strValue,
                                  int cookieType,
                                  out bool userLevelResult,
                                  out bool machineLevelResult,
                                  out string errorMessage)
        {
            errorMessage = String.Empty;
            userLevelResult = false;
            machineLevelResult = false;
            QlmLicense lic = licenseValidator.QlmLicense;
            return lic.StoreCookie(strValue,
                                    "floating",
                                    cookieType,
                                    out userLevelResult,
                                    out machineLevelResult,
                                    out errorMessage);
        }

        /// <summary>
        /// Returns true only when a non-empty location is stored; the ref value is overwritten
        /// either way.
        /// </summary>
        public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
        {
            return ReadCookie(out floatingLicenseDbPath, COOKIE_LOCATION);
        }

        /// <summary>
        /// Success means a non-empty value came back. A slot cleared with String.Empty, as
        /// SetOfflineModeEx does when going online, reads the same as a slot that was never
        /// written.
        /// </summary>
        private bool ReadCookie(out string strValue,
                                int cookieType)
        {
            strValue = String.Empty;
            QlmLicense lic = licenseValidator.QlmLicense;

            lic.ReadCookie("floating", cookieType, out strValue);
            bool rtn = (strValue.Length > 0) ? true : false;
            return rtn;
        }

        /// <summary>
        /// Base defaults for user data report failure with a fixed "not implemented" message.
        /// </summary>
        public virtual bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = String.Empty;
            errorMsg = "GetUserData1 not implemented in the base class";
            return false;
        }

        public virtual bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = "SetUserData1 not implemented in the base class";
            return false;
        }

        public virtual bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = String.Empty;
            errorMsg = "GetUserData1PerNode not implemented in the base class";
            return false;
        }

        public virtual bool SetUserData1PerNode(string userData1, string nodeName, out string errorMsg)
        {
            errorMsg = "SetUserData1PerNode not implemented in the base class";
            return false;
        }

        /// <summary>
        /// When the license uses the Aes algorithm, the data passes through
        /// IsLangResource.GetResource with the communication encryption key and Unicode encoding.
        /// Otherwise it is returned unchanged; EncryptForCommunication below uses the same
        /// condition, so both sides must agree on the algorithm.
        /// </summary>
        internal string DecryptForCommunication(string sourceData)
        {
            if (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                return IsLangResource.GetResource(sourceData, licenseValidator.QlmLicense.CommunicationEncryptionKey, System.Text.Encoding.Unicode);
            }
            return sourceData;
        }

        internal string EncryptForCommunication(string sourceData)
        {
            if (licenseValidator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                return IsLangResource.SetResource(sourceData, licenseValidator.QlmLicense.CommunicationEncryptionKey, System.Text.Encoding.Unicode);
            }
            return sourceData;
        }

        #endregion


        #region Helpers

        /// <summary>
        /// Saves dbPath as the location cookie and throws only when the store reports success yet
        /// neither the user-level nor the machine-level write succeeded. A store that returns false
        /// is not reported.
        /// </summary>
        protected void StoreFloatingLicenseLocation()
        {
            bool userLevelResult;
            bool machineLevelResult;
            string errorMessage;
            if (StoreFloatingLicenseLocation(dbPath,
                    out userLevelResult,
                    out machineLevelResult,
                    out errorMessage))
            {
                if (userLevelResult == false && machineLevelResult == false)
                {
                    //this is serious problem.
                    string serious = String.Format(Resources.COULD_NOT_STORE_IN_REGISTRY, dbPath, errorMessage);
                    throw new Exception(serious);
                }
            }
        }
        /// <summary>
        /// The setter casts to the concrete QlmLicense, so any other IQlmLicense implementation
        /// throws InvalidCastException; both accessors require licenseValidator to be set.
        /// </summary>
        public virtual IQlmLicense QlmLicenseObject
        {
            set
            {
                licenseValidator.QlmLicense = (QlmLicense)value;
            }
            get
            {
                return licenseValidator.QlmLicense;
            }
        }

        /// <summary>
        /// The base ignores the assigned value.
        /// </summary>
        public virtual string SettingsFile
        {
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// Node name passed to the activation calls made by the timer and SetOfflineModeEx;
        /// GetFloatingNodeName and SetFloatingNodeName use the same field.
        /// </summary>
        public virtual string NodeName
        {
            set { _nodeName = value; }
            get { return _nodeName; }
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
        /// Setting true calls Start, which also sets Enabled. Setting false stops the timer, but a
        /// tick already running restarts it in its finally block.
        /// </summary>
        public bool ValidationTimerEnabled
        {
            get
            {
                return _TimerValidation.Enabled;
            }
            set
            {
                if (!value)
                {
                    _TimerValidation.Enabled = value;
                    _TimerValidation.Stop();
                }
                else
                {
                    _TimerValidation.Start();
                }
            }
        }

        /// <summary>
        /// Exposed in seconds over the millisecond timer interval. For example, setting 60 stores
        /// 60000 and reads back 60, and the default reads as 20.
        /// </summary>
        public double ValidationTimerInterval
        {
            get
            {
                return _TimerValidation.Interval / 1000;
            }
            set
            {
                _TimerValidation.Interval = value * 1000;
            }
        }

        public int ConcurrentAccessRetries
        {
            get
            {
                return _concurrentAccessRetries;
            }
            set
            {
                _concurrentAccessRetries = value;
            }
        }

        /// <summary>
        /// The timer reads this on each tick. SetOfflineModeEx changes it when switching modes, so
        /// a value set by the caller while offline is replaced by the saved value when the node
        /// goes back online.
        /// </summary>
        public bool EnableAutomaticRegistration
        {
            get
            {
                return _enableAutomaticRegistration;
            }
            set
            {
                _enableAutomaticRegistration = value;
            }
        }

        public int WaitBetweenRetries
        {
            get
            {
                return _waitBetweenRetries;
            }
            set
            {
                _waitBetweenRetries = value;
            }
        }

        public int RemoveNodeTimeout
        {
            get
            {
                return _removeNodeTimeout;
            }
            set
            {
                _removeNodeTimeout = value;
            }
        }

        public string DbProvider
        {
            get
            {
                return _dbProvider;
            }
            set
            {
                _dbProvider = value;
            }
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
        /// Reads false and ignores assignments while no license validator is set.
        /// </summary>
        public bool AllowDifferentVersions
        {
            get
            {
                bool rtn = licenseValidator != null ? licenseValidator.AllowDifferentVersions : false;
                return rtn;
            }
            set
            {
                if (licenseValidator != null)
                {
                    licenseValidator.AllowDifferentVersions = value;
                }
            }
        }
    }

    /// <summary>
    /// Plain holder for the details of one floating node: name, computer, activation date, offline
    /// state, offline start and duration, and user data.
    /// </summary>
    public class NodeInfo
    {
        private string m_nodeName;
        private string m_computerName;
        private DateTime m_activationDate;
        private bool m_offline;
        private DateTime m_offlineStartDate;
        private int m_offlineDuration;
        private string m_userData1;

        public string NodeName
        {
            get { return m_nodeName; }
            set { m_nodeName = value; }
        }
        public string ComputerName
        {
            get { return m_computerName; }
            set { m_computerName = value; }
        }
        public DateTime ActivationDate
        {
            get { return m_activationDate; }
            set { m_activationDate = value; }
        }
        public bool Offline
        {
            get { return m_offline; }
            set { m_offline = value; }
        }
        public DateTime OfflineStartDate
        {
            get { return m_offlineStartDate; }
            set { m_offlineStartDate = value; }
        }
        public int OfflineDuration
        {
            get { return m_offlineDuration; }
            set { m_offlineDuration = value; }
        }
        public string UserData1
        {
            get { return m_userData1; }
            set { m_userData1 = value; }
        }
    }
}
