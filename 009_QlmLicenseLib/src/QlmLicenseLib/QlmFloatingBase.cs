using System;
using System.IO;
using System.Threading;
using System.Timers;
using System.Data.OleDb;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    /// <summary>
    /// Provides help to the operation of floating licenses protected by the license manager.
    /// This class contains all common methods related to floating licensing, implemented in the three supported database formats.
    /// </summary>
    [
    Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D"),
    ComVisible(true),
    ProgId("Bratelor.QlmFloatingBase"),
    ToolboxItem(false),
    DesignTimeVisible(false)
    ]
    public class QlmFloatingBase: IQlmFloatingLicenseMgr
    {
        const string ThisModule = "QlmFloatingBase";
        const int CATEG_FLOATINGLICENSEBASE = 0;
        const int CATEG_RETRIEVINGDATA     = 1;
        const int CATEG_CHANGINGSTATUS     = 2;
        const int CATEG_OFFLINE            = 3;
        const int CATEG_OFFLINE_EX         = 4;

        const int COOKIE_FLOATING_DATABASE_PATH      = 0;
        const int COOKIE_FLOATING_OFFLINE_MODE       = 1;
        const int COOKIE_FLOATING_OFFLINE_DATE       = 2;
        const int COOKIE_FLOATING_OFFLINE_DURATION   = 3;
        const int COOKIE_FLOATING_OFFLINE_COMPUTERID = 4;

        protected QlmFloatingLicenseValidator validator;
        protected const string USERDATA_SEPARATOR = "::";
        protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
        protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";
        protected string activationKey = string.Empty;
        protected string computerKey   = string.Empty;
        protected string computerID    = string.Empty;
        protected int majorVersion = -1, minorVersion = -1;
        protected string dbPath = string.Empty;
        protected string computerName = string.Empty;
        protected string _nodeName = string.Empty;

        private System.Timers.Timer salidaTemporizador;

        /// <summary>
        /// Raised when the floating license status of this node changes
        /// </summary>
        public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent;

        /// <summary>
        /// Raised when the floating license status of this node changes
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

        internal QlmFloatingBase()
        {
            salidaTemporizador = new System.Timers.Timer();
            salidaTemporizador.Elapsed += new System.Timers.ElapsedEventHandler(TemporizadorTranscurrido);
            salidaTemporizador.Interval = 20000d; // milliseconds. Default 20 seconds
            salidaTemporizador.Enabled = true;
        }

        private void TemporizadorTranscurrido(object source, ElapsedEventArgs e)
        {
            try
            {
                // The timer is stopped while a check runs so that a slow database or network call
                // cannot overlap the next tick. The finally block always restarts it, even after
                // an early return or an exception.
                salidaTemporizador.Enabled = false;
                salidaTemporizador.Stop();

                string errorMessage;
                bool wasOffline;
                string endDate;               
                // endDate receives the offline status message from HasOfflineExpired. It is reused
                // below as the error text when an expired offline node cannot be reactivated.
                bool bIsOffline = IsNodeOffline(out wasOffline, out endDate);
                if (bIsOffline)
                {
                    // do not try to activate if the node had been offline                    
                    return;
                }
                else
                {
                    // only try to activate the node automatically if it was offline
                    if (!EnableAutomaticRegistration && !wasOffline)
                    {
                        return;
                    }
                }

                QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out errorMessage);

                if (status == QlmActivationStatus.Activated || status == QlmActivationStatus.AlreadyActivated)
                {
                    // check the node was set to offline mode and the maximum offline duration expired
                    if (wasOffline)
                    {
                        SetOfflineModeEx(false, -1, out errorMessage);
                        // node back online, notify
                        QlmFloatingLicenseViolationEventArgs evinfo = new QlmFloatingLicenseViolationEventArgs(status, errorMessage);
                        OnQlmFloatingLicenseViolation(evinfo);
                    }
                }
                else if (status == QlmActivationStatus.DbNoLicense || status == QlmActivationStatus.DbNotFound ||
                    status == QlmActivationStatus.DbPathMismatch || status == QlmActivationStatus.InvalidLicense)
                {
                    // A node whose offline period ran out and that now cannot reach a usable
                    // licence is reported as OfflineLicenseExpired instead of the raw database
                    // status.
                    if (wasOffline)
                    {
                        errorMessage = endDate;
                        status = QlmActivationStatus.OfflineLicenseExpired;
                        QlmFloatingLicenseViolationEventArgs evinfo = new QlmFloatingLicenseViolationEventArgs(status, errorMessage);
                        OnQlmFloatingLicenseViolation(evinfo);
                    }
                    else
                    {
                        QlmFloatingLicenseViolationEventArgs evinfo = new QlmFloatingLicenseViolationEventArgs(status, errorMessage);
                        OnQlmFloatingLicenseViolation(evinfo);
                    }
                }
                else
                {
                    // try to activate the node
                    status = ActivateFloatingLicense(_nodeName, out errorMessage);
                    if (status != QlmActivationStatus.Activated && status != QlmActivationStatus.AlreadyActivated)
                    {                        
                        QlmFloatingLicenseViolationEventArgs evinfo = new QlmFloatingLicenseViolationEventArgs(status, errorMessage);
                        OnQlmFloatingLicenseViolation(evinfo);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and never propagate, because an exception on a timer
                // thread would have no caller to receive it.
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 15, ThisModule, ex.Message);
            }
            finally
            {
                salidaTemporizador.Enabled = true;
                salidaTemporizador.Start();
            }
        }

        protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e)
        {
            // Subscribers receive a fresh copy of the event arguments rather than the instance
            // passed in.
            if (QlmFloatingLicenseViolationEvent != null)
                QlmFloatingLicenseViolationEvent(this, new QlmFloatingLicenseViolationEventArgs(e.Status, e.ErrorMessage));
        }

        /// <summary>
        /// Gets the license activation key that was previously stored with StoreFloatingLicenseLocation
        /// </summary>
        public virtual string GetActivationKey()
        {
            return (activationKey);
        }

        /// <summary>
        /// Gets the license computer key that was previously stored with StoreFloatingLicenseLocation
        /// </summary>
        public virtual string GetComputerKey()
        {
            return(computerKey);
        }

        /// <summary>
        /// Gets the license computer ID that was previously stored with StoreFloatingLicenseLocation
        /// </summary>
        public virtual string GetComputerID()
        {
            return (computerID);
        }

        /// <summary>
        /// If this instance was created with StoreFloatingLicenseLocation, it returns the licensing system Major Version
        /// </summary>
        public int GetMajorVersion()
        {
            return (majorVersion);
        }

        /// <summary>
        /// If this instance was created with StoreFloatingLicenseLocation, it returns the licensing system Minor Version
        /// </summary>
        public int GetMinorVersion()
        {
            return (minorVersion);
        }

        /// <summary>
        /// Checks if the license embedded in this instance is valid
        /// </summary>
        public virtual bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            totalNumLicenses = -1;
            numActiveLicenses = -1;
            errorMsg = string.Empty;
            return false;
        }

        /// <summary>
        /// Indicates the type of database used in this instance.
        /// </summary>
        public virtual FloatingDbType DbType
        {
            get { return FloatingDbType.DbXml; }
        }

        /// <summary>
        /// Returns the OLEDB provider string
        /// </summary>
        public static string GetDbProvider(FloatingDbType dbType)
        {
            string dbProvider = string.Empty;
            switch (dbType)
            {
                case FloatingDbType.DbSql:
                    dbProvider = "sqloledb";
                    break;
                case FloatingDbType.DbMsAccess:
                case FloatingDbType.DbMsAccess32:
                    dbProvider = "Microsoft.Jet.OLEDB.4.0";
                    break;
                case FloatingDbType.DbMsAccess64:
                    dbProvider = "Microsoft.ACE.OLEDB.12.0";
                    break;
            }
            return(dbProvider);
        }

        /// <summary>
        /// Initializes the floating database, and optionally stores the database path into the registry to make it available to other users in the same computer
        /// </summary>
        public virtual bool InitializeDb(string dbPath, string dbPassword, bool registerDb, out bool licenseRegistered, out string errorMessage)
        {
            errorMessage = string.Empty;
            licenseRegistered = false;
            return false;
        }

        /// <summary>
        /// Registers a local floating license, so it can be activated
        /// </summary>
        public virtual bool RegisterLicense(string activationKey, string computerKey, string computerID)
        {
            return false;
        }

        /// <summary>
        /// Unregisters a local floating license
        /// </summary>
        public virtual bool UnregisterLicense()
        {
            return (false);
        }
                
        /// <summary>
        /// Activates a floating license on a given node in the floating database
        /// </summary>
        public virtual QlmActivationStatus ActivateFloatingLicense(string nodeName, out string message)
        {
            message = string.Empty;
            return (QlmActivationStatus.Undefined);
        }

        /// <summary>
        /// Releases a floating license from a given node in the floating database
        /// </summary>
        public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            message = string.Empty;
            return (false);
        }

        /// <summary>
        /// Determines if a floating license is already activated on the database
        /// </summary>
        public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            message = string.Empty;
            return (QlmActivationStatus.Undefined);
        }

        /// <summary>
        /// Returns the number of floating license nodes registered
        /// </summary>
        public virtual int GetNumberOfRegisteredNodes()
        {
            return(-1);
        }

        /// <summary>
        /// Returns a string in welformed XML format with the activated floating licenses
        /// </summary>
        public virtual string GetActivatedLicenses(out string message)
        {
            message = string.Empty;
            return (string.Empty);
        }

        /// <summary>
        /// Validates a database file
        /// </summary>
        public virtual bool IsDbFileValid(string dbFile)
        {
            return(false);
        }

        const string QlmServerPublicKey =
            @"<RSAKeyValue><Modulus>upjybG5w9jD/gbfuQhXUXuQD8MsuJPadj+cpa6QM6TL8+Li0Ew+iJvIq8o2h5UCYRlg9kZoorHLJ3HItz1YSLTfoXk1aUOHJPY7O4GlMJYsaGAQ83kyE/+7jp37qr0bevgpC8g813GdK4oleUOKZoUNcuEbw3++B1GO4RCOsvi0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        const string QlmServerPrivateKey =
            @"YOUR_SERVER_PRIVATE_KEY_XML";
        private QlmWebServiceUtils ws = new QlmWebServiceUtils();

        /// <summary>
        /// Publishes the location of the floating database to the license server
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location)
        {            
            if (validator != null && validator.QlmLicense != null)
            {
                string errorMsg;
                return(validator.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out errorMsg));
            }
            return (false);
        }

        /// <summary>
        /// Publishes the location of the floating database to the license server
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string errorMessage)
        {
            bool bResult = false;
            errorMessage = string.Empty;
            if (validator != null && validator.QlmLicense != null)
            {
                string licXmlStr = string.Empty;
                bResult = validator.QlmLicense.SetFloatingLicenseLocation(webServiceUrl, activationKey, location, out licXmlStr);
                ILicenseInfo licInfo = new LicenseInfo();
                validator.QlmLicense.ParseResults(licXmlStr, ref licInfo, ref errorMessage);
            }
            return (bResult);
        }

        /// <summary>
        /// Gets the location of the floating database, as the registered license knows about
        /// </summary>
        public QlmActivationStatus GetFloatingLicenseLocation(string webServiceUrl, out string location, out string errorMessage)
        {
            QlmActivationStatus status = QlmActivationStatus.Undefined;
            location = string.Empty;
            errorMessage = string.Empty;
            if (validator != null && validator.QlmLicense != null)
            {
                string activationKey = GetActivationKey();
                if (string.IsNullOrEmpty(activationKey))
                {
                    errorMessage = Resources.ResFloatingNoLicenseRegistered;
                    status = QlmActivationStatus.NotActivated;
                }
                else
                {
                    if (validator.QlmLicense.GetFloatingLicenseLocation(webServiceUrl, activationKey, out location, out errorMessage))
                        status = QlmActivationStatus.Activated;
                    else
                        status = QlmActivationStatus.InvalidLicense;
                    // The location is trimmed so that surrounding whitespace returned by the
                    // server does not make the path comparison in ValidateLicenseLocation fail.
                    location = location.Trim();
                }
            }
            return (status);
        }

        /// <summary>
        /// Reads data from the floating database
        /// </summary>
        public virtual bool GetDbData(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out string errorMessage)
        {            
            dbPathInDb = string.Empty;
            dbDecryptedPathInDb = string.Empty;
            activationKey = string.Empty;
            computerKey = string.Empty;
            computerID = string.Empty;
            majorVersion = -1;
            minorVersion = -1;
            errorMessage = "GetDbData is not implemented in the base class.";
            return false;
        }

        /// <summary>
        /// Reads data from the floating database
        /// </summary>
        public virtual bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID,
            out int majorVersion, out int minorVersion, out string errorMessage)
        {
            dbPathInDb = string.Empty;
            dbDecryptedPathInDb = string.Empty;
            activationKey = string.Empty;
            computerKey = string.Empty;
            computerID = string.Empty;
            majorVersion = -1;
            minorVersion = -1;
            errorMessage = "GetDbDataEx1 is not implemented in the base class.";
            return false;
        }

        /// <summary>
        /// Validates a path for the floating database
        /// </summary>
        public bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage)
        {
            bool bResult = false;
            activationStatus = QlmActivationStatus.Undefined; ;
            errorMessage = string.Empty;

            System.DateTime pingTime;
            string xmlResult;
            // The validator and its licence object must be set before this is called.
            if (validator.QlmLicense.PingEx(string.Empty, out xmlResult, out pingTime))
            {
                string dbPath;
                activationStatus = GetFloatingLicenseLocation(string.Empty, out dbPath, out errorMessage);
                if (activationStatus == QlmActivationStatus.NotActivated)
                   return (false);

                if (activationStatus == QlmActivationStatus.Activated)
                {
                    if (string.IsNullOrEmpty(dbPath))
                    {
                        errorMessage = Resources.ResFloatingNotPublishedToServer;
                        bResult = false;
                    }
                    else if (string.Compare(dbPath, dbLocation, true) != 0)
                    {
                        // Environment variables (%SystemDrive%, %ProgramFiles%, etc.) may contain different values
                        string expandedServerPath = Environment.ExpandEnvironmentVariables(dbPath);
                        // Both sides are expanded so that a path published with environment
                        // variables, such as %ProgramFiles%, still matches the same folder written
                        // out in full.
                        string expandedSystemPath = Environment.ExpandEnvironmentVariables(dbLocation);
                        if (string.Compare(expandedServerPath, expandedSystemPath, true) != 0)
                        {
                            errorMessage = string.Format(Resources.ResFloatingDbLocationDoesNotMatch, dbPath, dbLocation) + errorMessage;
                            bResult = false;
                        }
                        else
                            bResult = true;
                    }
                    else
                        bResult = true;
                }
                else if (activationStatus == QlmActivationStatus.InvalidLicense)
                {
                    errorMessage = "The floating license location does not match the server value. " + errorMessage;
                    bResult = false;
                }
            }
            else
                bResult = skipValidationIfNoInternet;

            // if the database is not SQL then check is the database is in a local file or a remote computer
            if (DbType != FloatingDbType.DbSql)
            {
                // check for a locally stored database
                if (!IsRemotePath(dbLocation))
                {
                    // check for locally activated floating license                    
                    // check that computer ID in the database matches the ID of this computer
                    string compID = validator.QlmLicense.GetComputerID(QlmLicenseObject.LicenseBinding);
                    // A local database file may only be used by the computer it was activated on.
                    // The ID comparison is case sensitive.
                    if (string.Compare(compID, computerID, false) != 0)
                    {
                        bResult = false;
                        activationStatus = QlmActivationStatus.DbPathMismatch;
                        errorMessage = string.Format("The floating license was activated on computer {0} but you are currently on computer {1}", computerID, compID);
                    }
                }                
            }

            return (bResult);
        }

        /// <summary>
        /// A null or empty path counts as local. A UNC path, or a mapped network drive that
        /// resolves to a UNC path, counts as remote unless its host is this machine.
        /// </summary>
        internal static bool IsRemotePath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return (false);

            // Constructing the Uri throws for a relative path, so callers must pass an absolute
            // path.
            Uri dbUri = new Uri(path);
            if (dbUri.IsUnc) // check if it is a UNC path: \\... or //... 
                return IsFileRemoteWindows(dbUri);

            DriveInfo di = new DriveInfo(path);
            if (di.DriveType == DriveType.Network)
            {
                string uncPath = ShareCollection.PathToUnc(path);
                // If a network drive cannot be resolved to a share, it is assumed to be remote.
                if (string.IsNullOrEmpty(uncPath))
                    return true;
                return IsFileRemoteWindows(new Uri(uncPath));
            }

            return (false);
        }

        /// <summary>
        /// Only the host names "localhost" and this machine's name count as local. Any other host,
        /// or an error while reading the host, counts as remote.
        /// </summary>
        private static bool IsFileRemoteWindows(Uri dbUri)
        {
            try
            {
                if (string.Compare(dbUri.Host, "localhost", true) == 0 || string.Compare(dbUri.Host, Environment.MachineName, true) == 0)
                {
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.INFORMATION, 180, ThisModule, string.Format("IsFileRemote: The path {0} was detected as local.", dbUri.ToString()));
                    return false;
                }
            }
            catch (Exception ex)
            {
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.INFORMATION, 185, ThisModule, string.Format("IsFileRemote: Exception checking path {0}. Error: {1}", dbUri.ToString(), ex.Message));
            }

            return true;
        }

        /// <summary>
        /// Determines what is the database provider based on the extension
        /// </summary>
        public FloatingDbType GuessFloatingDbType(string path)
        {
            // Matching is done on a lower-cased, trimmed copy. A SQL connection string is
            // recognised by its leading "data source=".
            path = path.ToLower().Trim();
            if (path.StartsWith("data source="))
                return FloatingDbType.DbSql;
            
            string ext = Path.GetExtension(path);
            if (ext == ".mdb")
                return FloatingDbType.DbMsAccess;
            else if (ext == ".accdb")
                return FloatingDbType.DbMsAccess;
            else
                return FloatingDbType.DbXml;
        }

        /// <summary>
        /// Stores the floating license database
        /// </summary>
        public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            return (StoreCookie(floatingLicenseDbPath, COOKIE_FLOATING_DATABASE_PATH, out userLevelResult, out machineLevelResult, out errorMessage));
        }

        /// <summary>
        /// Sets the node to offline mode, for a given amount of time
        /// </summary>
        public virtual bool SetOfflineMode(bool offline, out string errorMessage)
        {
            return SetOfflineModeEx(offline, validator.QlmLicense.FloatingLicenseMaxOfflineDuration, out errorMessage);
        }

        /// <summary>
        /// Sets the node to offline mode, for a given amount of time
        /// </summary>
        public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            // Fails without writing anything unless this node is currently activated in the store.
            bool bResult = true, saveResult, machineLevelResult;
            QlmActivationStatus state = IsFloatingLicenseActivated(_nodeName, out errorMessage);
            if (state != QlmActivationStatus.Activated && state != QlmActivationStatus.AlreadyActivated)
                return (false);

            if (offline)
            {
                // The requested duration is capped at the licence's maximum offline duration.
                if (offlineDuration > validator.QlmLicense.FloatingLicenseMaxOfflineDuration)
                    offlineDuration = validator.QlmLicense.FloatingLicenseMaxOfflineDuration;

                // store offline status, day and time, and license keys
                _autoRegistrationBeforeOffline = EnableAutomaticRegistration;
                EnableAutomaticRegistration = false;

                // The results are combined with &=, so every value is still written even after an
                // earlier write fails. errorMessage keeps the message from the last write and is
                // cleared only if all of them succeed.
                bResult &= StoreCookie(offline.ToString(), COOKIE_FLOATING_OFFLINE_MODE, out saveResult, out machineLevelResult, out errorMessage);
                // The date is written in UTC with the invariant culture, in DATE_FORMAT, because
                // IsNodeOffline parses it back with exactly that format.
                bResult &= StoreCookie(DateTime.UtcNow.ToString(DATE_FORMAT, CultureInfo.InvariantCulture), COOKIE_FLOATING_OFFLINE_DATE, out saveResult, out machineLevelResult, out errorMessage);
                bResult &= StoreCookie(offlineDuration.ToString(), COOKIE_FLOATING_OFFLINE_DURATION, out saveResult, out machineLevelResult, out errorMessage);

                bResult &= StoreCookie(computerID.ToString(), COOKIE_FLOATING_OFFLINE_COMPUTERID, out saveResult, out machineLevelResult, out errorMessage);
                // The licence keys are stored alongside the offline values so the licence can be
                // validated at startup while the shared store cannot be reached.
                bResult &= validator.QlmLicense.StoreKeysEx(activationKey, computerKey, out saveResult, out machineLevelResult, out errorMessage);
                if (bResult)
                    errorMessage = string.Empty;                
            }
            else
            {
                // return to online status
                EnableAutomaticRegistration = _autoRegistrationBeforeOffline;

                bResult &= StoreCookie(offline.ToString(), COOKIE_FLOATING_OFFLINE_MODE, out saveResult, out machineLevelResult, out errorMessage);
                // Clearing the date makes IsNodeOffline treat the node as online even if the mode
                // value could not be reset.
                bResult &= StoreCookie(string.Empty, COOKIE_FLOATING_OFFLINE_DATE, out saveResult, out machineLevelResult, out errorMessage);
                bResult &= StoreCookie(string.Empty, COOKIE_FLOATING_OFFLINE_DURATION, out saveResult, out machineLevelResult, out errorMessage);
                bResult &= StoreCookie(string.Empty, COOKIE_FLOATING_OFFLINE_COMPUTERID, out saveResult, out machineLevelResult, out errorMessage);

                if (bResult)
                    errorMessage = string.Empty;                
            }
            return (bResult);
        }

        /// <summary>
        /// Check if the node is in offline mode
        /// </summary>
        public virtual bool IsOffline(out bool wasOffline, out string errorMessage)
        {
            return IsNodeOffline(out wasOffline, out errorMessage);
        }

        /// <summary>
        /// Check if the node is in offline mode
        /// </summary>
        public virtual bool IsOfflineNode(out bool wasOffline, out string errorMessage)
        {
            return IsNodeOffline(out wasOffline, out errorMessage);
        }

        /// <summary>
        /// Check if the node is in offline mode
        /// </summary>
        public bool IsNodeOffline(out bool wasOffline, out string message)
        {            
            bool result = false;
            wasOffline = false;
            message = string.Empty;
            string s;
            if (ReadCookie(out s, COOKIE_FLOATING_OFFLINE_MODE))
            {
                try
                {
                    // Convert.ToBoolean accepts only "True" or "False" in any case. Any other text
                    // throws, and the node is then treated as online.
                    result = Convert.ToBoolean(s);
                    if (result)
                    {
                        // the node is in offline mode, check if the maximum offline duration expired
                        wasOffline = true;
                        if (ReadCookie(out s, COOKIE_FLOATING_OFFLINE_DATE))
                        {
                            try
                            {
                                DateTime dt = DateTime.ParseExact(s, DATE_FORMAT, CultureInfo.InvariantCulture);
                                // If the duration value is missing or not a number, the licence's
                                // maximum offline duration is used.
                                ReadCookie(out s, COOKIE_FLOATING_OFFLINE_DURATION);
                                int offlineduration = validator.QlmLicense.FloatingLicenseMaxOfflineDuration;
                                try
                                {
                                    offlineduration = Convert.ToInt32(s);
                                }
                                catch { }
                                int remainingHours;

                                result = !HasOfflineExpired(dt, offlineduration, out remainingHours, out message);

                                // Only while the node is offline is computerID reloaded from the
                                // stored value, which is then used to validate the licence.
                                ReadCookie(out computerID, COOKIE_FLOATING_OFFLINE_COMPUTERID);
                            }
                            catch (Exception ex)
                            {
                                result = false;
                                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 10, ThisModule, ex.Message);
                            }
                        }
                        else
                        {
                            // if the offline mode has been set without a date, invalidate the offline mode
                            result = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    result = false;
                    QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 5, ThisModule, ex.Message);
                }
            }

            // if the node is not online, revalidate the license
            if (result)
            {
                bool proceed = false;
                string errorMessage = string.Empty;
                validator.ValidateLicenseAtStartup(computerID, ref proceed, ref errorMessage);
            }

            return (result);
        }

        /// <summary>
        /// Returns true if this instance of the node has the offline mode, for the duration given in the QlmLicense.FloatingLicenseMaxOfflineDuration or an argument.
        /// </summary>        
        protected bool HasOfflineExpired(DateTime offlineStartDate, int offlineDuration, out int remainingHours, out string errorMessage)
        {
            bool bResult = false;
            remainingHours = -1;
            errorMessage = string.Empty;
            try
            {
                // A duration of -1 means no duration was given, and the licence-wide maximum is
                // used instead.
                if (offlineDuration == -1)
                    offlineDuration = validator.QlmLicense.FloatingLicenseMaxOfflineDuration;

                // The start time is written in UTC by SetOfflineModeEx, so it is compared with
                // UtcNow. Example: a 72 hour duration with 70.5 hours elapsed leaves 1.5, which
                // rounds up to 2 remaining hours, so the period has not expired. With 72.2 hours
                // elapsed, -0.2 rounds up to 0 and the period counts as expired.
                TimeSpan ts = DateTime.UtcNow - offlineStartDate;
                decimal offhours = (decimal)(offlineDuration - ts.TotalHours);
                remainingHours = (int)Math.Ceiling(offhours);
                // Zero counts as expired, so any elapsed time within the final hour still reports
                // at least 1 remaining hour until the limit is actually passed.
                bResult = remainingHours <= 0;
                if (bResult)
                {
                    errorMessage = string.Format(Resources.ResFloatingOfflineLicenseExpired, Math.Abs(remainingHours));
                }
                else
                {
                    errorMessage = string.Format(Resources.ResFloatingOfflineLicenseOk, remainingHours);
                }
            }
            catch (Exception ex)
            {
                bResult = false;
                QlmLicense.LogEvent((int)QlmLicense.EEventLogEntryType.ERROR, 20, ThisModule, ex.Message);
            }
            return (bResult);
        }

        /// <summary>
        /// All floating values are stored under the "floating" category. The id selects which value
        /// is written.
        /// </summary>
        private bool StoreCookie(string value, int id, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;
            return (validator.QlmLicense.StoreCookie(value, "floating", id, out userLevelResult, out machineLevelResult, out errorMessage));                    
        }

        /// <summary>
        /// Reads the floating license database
        /// </summary>
        public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
        {
            return (ReadCookie(out floatingLicenseDbPath, COOKIE_FLOATING_DATABASE_PATH));
        }

        /// <summary>
        /// Returns false when the value is missing or empty, so a stored empty string reads the
        /// same as a cleared value.
        /// </summary>
        private bool ReadCookie(out string value, int id)
        {
            value = string.Empty;
            validator.QlmLicense.ReadCookie("floating", id, out value);
            return (value.Length > 0);
        }

        /// <summary>
        /// Gets UserData1 stored in the database
        /// </summary>
        public virtual bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = "GetUserData1 not implemented in the base class";
            return false;
        }

        /// <summary>
        /// Sets UserData1 stored in the database
        /// </summary>
        public virtual bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = "SetUserData1 not implemented in the base class";
            return false;
        }

        /// <summary>
        /// Gets UserData1 for the node in the database
        /// </summary>
        public virtual bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = "GetUserData1PerNode not implemented in the base class";
            return false;
        }

        /// <summary>
        /// Sets UserData1 for the node in the database
        /// </summary>
        public virtual bool SetUserData1PerNode(string userData1, string nodeName, out string errorMsg)
        {
            errorMsg = "SetUserData1PerNode not implemented in the base class";
            return false;
        }


        /// <summary>
        /// The value is decrypted only when the licence uses the Rijndael algorithm. Otherwise it
        /// is returned unchanged.
        /// </summary>
        internal string UnprotectValue(string dbValue)
        {
            if (validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                return IsLangResource.GetResource(dbValue, validator.QlmLicense.CommunicationEncryptionKey, System.Text.Encoding.Unicode);
            }
            return dbValue;
        }

        /// <summary>
        /// ProtectValue and UnprotectValue must be used as a pair, with the same licence settings
        /// on both sides.
        /// </summary>
        internal string ProtectValue(string dbValue)
        {
            if (validator.QlmLicense.EncryptionAlgorithm == QlmEncryptionAlgorigthm.Aes)
            {
                return IsLangResource.SetResource(dbValue, validator.QlmLicense.CommunicationEncryptionKey, System.Text.Encoding.Unicode);
            }
            return dbValue;
        }

        // <summary>
        // Stores the path given to the floating database so clients can find it.
        // </summary>
        protected void StoreFloatingLicenseLocation()
        {
            bool n1, n2;
            string errorMessage;
            if (StoreFloatingLicenseLocation(dbPath, out n1, out n2, out errorMessage) && !n1 && !n2)
            {
                throw new Exception(string.Format(Resources.ResFloatingErrorStoringDbLocation, dbPath, errorMessage));
            }
        }        

        /// <summary>
        /// Gets or sets the license object (component to be used for floating
        /// </summary>
        public virtual IQlmLicense QlmLicenseObject
        {
            get
            {
                return validator.QlmLicense;
            }

            set
            {
                validator.QlmLicense = (QlmLicense)value;
            }
        }

        /// <summary>
        /// Not used for in QlmFloatingLicense dll
        /// </summary>
        public virtual string SettingsFile
        {           
            set
            {               
            }
        }

        /// <summary>
        /// Gets or sets the name of the node for floating licensing
        /// </summary>
        public virtual string NodeName
        {
            get {
                return _nodeName;
            }
            set {
                _nodeName = value;
            }
        }

        /// <summary>
        /// Gets the node name
        /// </summary>
        public virtual string GetFloatingNodeName()
        {
            return _nodeName;
        }

        /// <summary>
        /// Sets the node name
        /// </summary>
        public virtual void SetFloatingNodeName(string nn)
        {
            _nodeName = nn;
        }

        /// <summary>
        /// Indicates if the validation timer is enabled (true) or not (false)
        /// </summary>
        public bool ValidationTimerEnabled
        {
            get
            {
                return salidaTemporizador.Enabled;
            }
            set
            {
                // Disabling stops the timer. Enabling only restarts it, and has no effect on a
                // check that is already running.
                if (value == false)
                {
                    salidaTemporizador.Enabled = value;
                    salidaTemporizador.Stop();
                }
                else
                {
                    salidaTemporizador.Start();
                }
            }
        }

        /// <summary>
        /// Gets or sets time in seconds between validation of the floating license
        /// </summary>
        public double ValidationTimerInterval
        {
            get
            {
                // The timer works in milliseconds while this property uses seconds. Example: the
                // default of 20000 ms reads as 20.
                return (double)(salidaTemporizador.Interval / (double)1000);
            }
            set
            {
                // The value must be positive. The timer rejects an interval of zero or less.
                salidaTemporizador.Interval = value * 1000;
            }
        }
        private int _concurrentAccessRetries = 5;

        /// <summary>
        /// Maximum number of attempts to try to change the status of a floating license in a database
        /// </summary>
        public int ConcurrentAccessRetries
        {
            get { return _concurrentAccessRetries; }
            set { _concurrentAccessRetries = value; }
        }

        private bool _autoRegistration = true;
        private bool _autoRegistrationBeforeOffline = true;

        /// <summary>
        /// Defines what should the component do when the floating license is activated in the database but not in memory.
        /// This can occur when the license has been registered after the process was started or if a GetDbData() call has been used 
        /// to pre-establish the keys for the license, or if the process failed to connect to the floating database for any reason.
        /// Setting this property to true (the default) will make the component call ActivateFloatingLicense() when such an event is detected.
        /// Setting this property to false will bypass attempts to activate the floating license.
        /// </summary>
        public bool EnableAutomaticRegistration
        {
            get { return _autoRegistration; }
            set { _autoRegistration = value; }
        }

        private int _waitBetweenRetries = 50;

        /// <summary>
        /// Gets or sets the wait time between subsequent attempts to update a protected floating license file or registry value which is busy. The wait time is in milliseconds.
        /// </summary>
        public int WaitBetweenRetries
        {
            get { return _waitBetweenRetries; }
            set { _waitBetweenRetries = value; }
        }

        private int _removeNodeTimeout = -1;

        /// <summary>
        /// Gets or sets the maximum period of time in which a node can be disconnected and automatically removed from the network.
        /// Default in -1, which means nodes are never removed automatically.
        /// </summary>
        public int RemoveNodeTimeout
        {
            get { return _removeNodeTimeout; }
            set { _removeNodeTimeout = value; }
        }

        private string _dbProvider = string.Empty;

        /// <summary>
        /// Gets or sets the OLEDB protider used to access databases
        /// </summary>
        public string DbProvider
        {
            get { return _dbProvider; }
            set { _dbProvider = value; }
        }

        /// <summary>
        /// Gets the OLEDB protider used to access databases
        /// </summary>
        public string GetFloatingDBProvider()
        {
            return _dbProvider;
        }

        /// <summary>
        /// Sets the OLEDB protider used to access databases
        /// </summary>
        public void SetFloatingDbProvider(string dbp)
        {
            _dbProvider = dbp;
        }

        /// <summary>
        /// Gets or sets if the client program and the server must be the same version
        /// </summary>
        public bool AllowDifferentVersions
        {
            get 
            { 
                // Reads false when no validator is set. Writing with no validator set is ignored.
                return validator != null && validator.AllowDifferentVersions; 
            }
            set 
            { 
                if (validator != null) validator.AllowDifferentVersions = value; 
            }
        }        
    }

    /// <summary>
    /// Node information stored in the floating database
    /// </summary>
    public class NodeInfo
    {
        private string _nodeName;
        private string _computerName;
        private DateTime _activationDate;
        private bool _offline;
        private DateTime _offlineStartDate;
        private int _offlineDuration;
        private string _userData;

        /// <summary>
        /// Name used to identify this node
        /// </summary>
        public string NodeName
        {
            get { return _nodeName; }
            set { _nodeName = value; }
        }

        /// <summary>
        /// Name of the computer
        /// </summary>
        public string ComputerName
        {
            get { return _computerName; }
            set { _computerName = value; }
        }

        /// <summary>
        /// Date and time this node was activated
        /// </summary>
        public DateTime ActivationDate
        {
            get { return _activationDate; }
            set { _activationDate = value; }
        }

        /// <summary>
        /// True if the node is in offline mode
        /// </summary>
        public bool Offline
        {
            get { return _offline; }
            set { _offline = value; }
        }

        /// <summary>
        /// Date and time when the node went offline
        /// </summary>
        public DateTime OfflineStartDate
        {
            get { return _offlineStartDate; }
            set { _offlineStartDate = value; }
        }

        /// <summary>
        /// Time in hours the node can remain offline
        /// </summary>
        public int OfflineDuration
        {
            get { return _offlineDuration; }
            set { _offlineDuration = value; }
        }

        /// <summary>
        /// Additional information stored to identify the client, such as a floating service or client ID
        /// </summary>
        public string UserData1
        {
            get { return _userData; }
            set { _userData = value; }
        }
    }
}
