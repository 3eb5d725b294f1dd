/*
 * Implements the shared base of a floating-license manager. Most database operations are virtual
 * defaults that report failure, -1 or Undefined, and derived types can override them; the base
 * itself handles offline mode, the stored database location and published-location checks. State
 * is shared through the protected key, ID, path and node-name fields and through the validator lv,
 * whose license object each storage and web-service call obtains via
 * EncryptionSettingsReader.GetLicense. SetOfflineModeEx writes numbered slots through StoreValue
 * and pauses the validation timer; IsNodeOffline reads those slots back through ReadStoredValue
 * and checks expiry with HasOfflineExpired. ValidateLicenseLocation combines an online lookup with
 * a local computer-ID check.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [DesignTimeVisible(false)]
    [ProgId("Bratelor.QlmFloatingBase")]
    [ToolboxItem(false)]
    [ComVisible(true)]
    [Guid("4BE11A35-F988-46FF-A3CE-D77B28AC463D")]
    public partial class QlmFloatingBase : IQlmFloatingLicenseMgr
    {
        #region Constants

        /// <summary>
        /// Slot indices passed to StoreValue and ReadStoredValue, each selecting one stored value.
        /// SetOfflineModeEx writes slots 1 to 4 together when going offline and blanks them
        /// together when going back online.
        /// </summary>
        private const int LocationSlot = 0;
        private const int OfflineFlagSlot = 1;
        private const int OfflineStartSlot = 2;
        private const int OfflineDurationSlot = 3;
        private const int ComputerIdSlot = 4;

        protected const string USERDATA_SEPARATOR = "::";
        protected const string USERDATA_DATEFORMAT = "yyyy-MM-dd HH:mm:ss";
        protected const string DATE_FORMAT = "yyyy/MM/dd hh:mm:ss.fff tt";

        #endregion

        #region Events

        public event QlmFloatingLicenseEventHandler QlmFloatingLicenseViolationEvent;

        public event QlmFloatingLicenseEventHandler OnFloatingLicenseViolation
        {
            add
            {
                if (QlmFloatingLicenseViolationEvent == null)
                {
                    QlmFloatingLicenseViolationEvent += value;
                }
                else
                {
                    QlmFloatingLicenseEventHandler handler = QlmFloatingLicenseViolationEvent;
                    lock (handler)
                    {
                        if (QlmFloatingLicenseViolationEvent == null)
                        {
                            QlmFloatingLicenseViolationEvent += value;
                        }
                    }
                }
            }
            remove
            {
                if (QlmFloatingLicenseViolationEvent != null)
                {
                    QlmFloatingLicenseEventHandler handler = QlmFloatingLicenseViolationEvent;
                    lock (handler)
                    {
                        QlmFloatingLicenseViolationEvent -= value;
                    }
                }
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Created and wired in the constructor; ValidationTimerEnabled and ValidationTimerInterval
        /// are thin wrappers over it.
        /// </summary>
        private System.Timers.Timer _validationTimer = null;
        private int _concurrentAccessRetries = 5;
        private bool _enableAutomaticRegistration = true;
        /// <summary>
        /// Remembers whether the timer was running when offline mode began, so that leaving offline
        /// mode can restore it. It starts as true, so going online without an earlier offline call
        /// starts the timer.
        /// </summary>
        private bool _validationTimerWasEnabled = true;
        private int _waitBetweenRetries = 50;
        private int _removeNodeTimeout = -1;
        private string _dbProvider = string.Empty;
        private QlmWebServiceUtils _webServiceUtils = WebServiceUtilsFactory.Create();

        protected string activationKey = string.Empty;
        protected string computerKey = string.Empty;
        protected string computerID = string.Empty;
        /// <summary>
        /// -1 means no version is known; GetDbData resets both fields to -1.
        /// </summary>
        protected int majorVersion = -1;
        protected int minorVersion = -1;
        protected string dbPath = string.Empty;
        protected string computerName = string.Empty;
        protected string _nodeName = string.Empty;
        /// <summary>
        /// PublishFloatingLicenseLocation, GetFloatingLicenseLocation and AllowDifferentVersions
        /// test this for null before use; the other members pass it straight to
        /// EncryptionSettingsReader.GetLicense.
        /// </summary>
        protected QlmFloatingLicenseValidator lv = null;

        #endregion

        /// <summary>
        /// The interval is 20000 ms, so 20 seconds, and AutoReset makes it repeat. The timer is
        /// only configured here and does not run until ValidationTimerEnabled is set to true.
        /// </summary>
        internal QlmFloatingBase()
        {
            _validationTimer = new System.Timers.Timer();
            _validationTimer.Elapsed += new System.Timers.ElapsedEventHandler(OnValidationTimerElapsed);
            _validationTimer.Interval = 20000d;
            _validationTimer.AutoReset = true;
        }

        /// <summary>
        /// Does nothing when nobody is subscribed; otherwise it builds fresh event args from two
        /// values read out of e and hands them to the invoker instead of passing e on.
        /// </summary>
        protected virtual void OnQlmFloatingLicenseViolation(QlmFloatingLicenseViolationEventArgs e)
        {
            if (QlmFloatingLicenseViolationEvent != null)
            {
                FloatingLicenseEventInvoker.Invoke(QlmFloatingLicenseViolationEvent, this,
                    FloatingLicenseEventArgsFactory.Create(EventArgsPrimaryReader.Read(e), EventArgsSecondaryReader.Read(e)));
            }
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
        /// Base default: no validation is done; both counts come back as -1 and the result is
        /// false.
        /// </summary>
        public virtual bool ValidateLicense(out int totalNumLicenses, out int numActiveLicenses, out string errorMsg)
        {
            totalNumLicenses = -1;
            numActiveLicenses = -1;
            errorMsg = string.Empty;
            return false;
        }

        /// <summary>
        /// ValidateLicenseLocation reads this to decide whether the local computer-ID check
        /// applies, which it does for every type except DbSql.
        /// </summary>
        public virtual FloatingDbType DbType
        {
            get
            {
                return FloatingDbType.DbXml;
            }
        }

        /// <summary>
        /// Both Access variants, DbMsAccess32 and DbMsAccess, map to the same provider string. Any
        /// type not listed, such as DbXml, yields an empty string.
        /// </summary>
        public static string GetDbProvider(FloatingDbType dbType)
        {
            string provider = string.Empty;
            switch (dbType)
            {
                case FloatingDbType.DbMsAccess32:
                case FloatingDbType.DbMsAccess:
                    provider = StringTable.Lookup(72808);
                    break;
                case FloatingDbType.DbMsAccess64:
                    provider = StringTable.Lookup(73493);
                    break;
                case FloatingDbType.DbSql:
                    provider = StringTable.Lookup(72807);
                    break;
            }
            return provider;
        }

        /// <summary>
        /// Base default reports an uninitialised, unregistered database; the registration and
        /// activation methods that follow likewise return false, Undefined, -1 or empty until
        /// overridden.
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
            return QlmActivationStatus.Undefined;
        }

        public virtual bool ReleaseFloatingLicense(string nodeName, out string message)
        {
            message = string.Empty;
            return false;
        }

        public virtual QlmActivationStatus IsFloatingLicenseActivated(string nodeName, out string message)
        {
            message = string.Empty;
            return QlmActivationStatus.Undefined;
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

        /// <summary>
        /// Returns false without contacting the service when lv or its license is missing. The
        /// service response is read but discarded here.
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location)
        {
            bool published = false;
            if (lv != null && EncryptionSettingsReader.GetLicense(lv) != null)
            {
                string response = string.Empty;
                published = LocationPublisher.Publish(EncryptionSettingsReader.GetLicense(lv), webServiceUrl, activationKey, location, out response);
            }
            return published;
        }

        /// <summary>
        /// Unlike the overload above, it parses the service response into a throwaway license-info
        /// object only so that errorMessage carries any error reported by the server. The published
        /// flag still comes only from the publish call.
        /// </summary>
        public bool PublishFloatingLicenseLocation(string webServiceUrl, string activationKey, string location, out string errorMessage)
        {
            bool published = false;
            errorMessage = string.Empty;
            if (lv != null && EncryptionSettingsReader.GetLicense(lv) != null)
            {
                string response = string.Empty;
                published = LocationPublisher.Publish(EncryptionSettingsReader.GetLicense(lv), webServiceUrl, activationKey, location, out response);
                ILicenseInfo licenseInfo = Holder369.CreateLicenseInfo();
                Holder370.ParseLicenseInfo(EncryptionSettingsReader.GetLicense(lv), response, ref licenseInfo, out errorMessage);
            }
            return published;
        }

        /// <summary>
        /// Outcomes: Undefined when there is no license object, NotActivated when the activation
        /// key is empty, Activated when the lookup finds a location, and InvalidLicense otherwise.
        /// The location is normalised only when a lookup was attempted.
        /// </summary>
        public QlmActivationStatus GetFloatingLicenseLocation(string webServiceUrl, out string location, out string errorMessage)
        {
            QlmActivationStatus status = QlmActivationStatus.Undefined;
            location = string.Empty;
            errorMessage = string.Empty;
            if (lv != null && EncryptionSettingsReader.GetLicense(lv) != null)
            {
                string key = GetActivationKey();
                if (StringChecks.IsNullOrEmpty(key))
                {
                    errorMessage = ResourceCatalog.MissingActivationKey();
                    status = QlmActivationStatus.NotActivated;
                }
                else
                {
                    bool found = LocationReader.GetLocation(EncryptionSettingsReader.GetLicense(lv), webServiceUrl, key, out location, out errorMessage);
                    if (found)
                    {
                        status = QlmActivationStatus.Activated;
                    }
                    else
                    {
                        status = QlmActivationStatus.InvalidLicense;
                    }
                    location = StringNormalizer.Normalize(location);
                }
            }
            return status;
        }

        /// <summary>
        /// Base default: besides clearing the outputs, it resets the protected majorVersion and
        /// minorVersion fields to -1, since this overload has no version outputs.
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
            errorMessage = StringTable.Lookup(73268);
            return false;
        }

        /// <summary>
        /// Same contract as GetDbData, but it returns the version numbers through out parameters
        /// and leaves the fields untouched.
        /// </summary>
        public virtual bool GetDbDataEx1(out string dbPathInDb, out string dbDecryptedPathInDb, out string activationKey, out string computerKey, out string computerID, out int majorVersion, out int minorVersion, out string errorMessage)
        {
            dbPathInDb = string.Empty;
            dbDecryptedPathInDb = string.Empty;
            activationKey = string.Empty;
            computerKey = string.Empty;
            computerID = string.Empty;
            majorVersion = -1;
            minorVersion = -1;
            errorMessage = StringTable.Lookup(73401);
            return false;
        }

        /// <summary>
        /// Returns whether the database at dbLocation matches the published location and this
        /// computer. Online, the published location is fetched first. When offline, the result is
        /// simply skipValidationIfNoInternet. The later computer-ID check can still overturn a true
        /// result.
        /// </summary>
        public bool ValidateLicenseLocation(string dbLocation, bool skipValidationIfNoInternet, out QlmActivationStatus activationStatus, out string errorMessage)
        {
            bool isValid = false;
            activationStatus = QlmActivationStatus.Undefined;
            errorMessage = string.Empty;

            bool isOnline = Holder432.CheckConnection(EncryptionSettingsReader.GetLicense(lv), string.Empty, out string connectionMessage, out DateTime serverDate);
            if (isOnline)
            {
                // An empty URL is passed, so the lookup relies on whatever default endpoint
                // LocationReader uses.
                activationStatus = GetFloatingLicenseLocation(string.Empty, out string publishedLocation, out errorMessage);
                // NotActivated returns at once and so also skips the computer-ID check below. An
                // Undefined status falls through with isValid still false.
                if (activationStatus == QlmActivationStatus.NotActivated)
                {
                    return false;
                }

                if (activationStatus == QlmActivationStatus.Activated)
                {
                    if (StringChecks.IsNullOrEmpty(publishedLocation))
                    {
                        errorMessage = LocationNotSetMessage.Get();
                        isValid = false;
                    }
                    else if (StringComparer.StringCompare(publishedLocation, dbLocation, true) != 0)
                    {
                        string publishedPath = PathResolver.Resolve(publishedLocation);
                        string localPath = PathResolver.Resolve(dbLocation);
                        if (StringComparer.StringCompare(publishedPath, localPath, true) != 0)
                        {
                            errorMessage = Holder242.Append(ErrorFormatter.Format(MessageSource.Get(), publishedLocation, dbLocation), errorMessage);
                            isValid = false;
                        }
                        else
                        {
                            isValid = true;
                        }
                    }
                    else
                    {
                        isValid = true;
                    }
                }
                else if (activationStatus == QlmActivationStatus.InvalidLicense)
                {
                    errorMessage = Holder242.Append(StringTable.Lookup(69956), errorMessage);
                    isValid = false;
                }
            }
            else
            {
                // Without a connection the location cannot be checked, so the caller decides: true
                // accepts the database, false rejects it.
                isValid = skipValidationIfNoInternet;
            }

            // SQL databases and databases reached over the network are exempt. For a local file,
            // the computer ID recorded for the database must equal this machine's computerID
            // (case-sensitive), otherwise the result becomes DbPathMismatch even if the location
            // check passed.
            if (DbType != FloatingDbType.DbSql)
            {
                if (!IsNetworkPath(dbLocation))
                {
                    string dbComputerId = StaticHolder208.ReadComputerId(EncryptionSettingsReader.GetLicense(lv), FloatingStateConverter.Convert(FloatingStateReader.Read(this)));
                    if (StringComparer.StringCompare(dbComputerId, computerID, false) != 0)
                    {
                        isValid = false;
                        activationStatus = QlmActivationStatus.DbPathMismatch;
                        errorMessage = ErrorFormatter.Format(StringTable.Lookup(69908), computerID, dbComputerId);
                    }
                }
            }

            return isValid;
        }

        /// <summary>
        /// Decides whether path lives on another machine. Empty gives false. A UNC path is remote
        /// unless its host is this machine. A mapped network drive is resolved to its remote path
        /// and its host is checked; if no remote path can be found, it still counts as remote.
        /// Everything else is local.
        /// </summary>
        internal static bool IsNetworkPath(string path)
        {
            if (StringChecks.IsNullOrEmpty(path))
            {
                return false;
            }

            Uri uri = StringWrapper.ToUri(path);
            if (UncPathChecker.IsUnc(uri))
            {
                return IsRemoteHost(uri);
            }

            DriveInfo drive = new DriveInfo(path);
            if (drive.DriveType == DriveType.Network)
            {
                string remotePath = MappedDriveResolver.GetRemotePath(path);
                if (!StringChecks.IsNullOrEmpty(remotePath))
                {
                    Uri remoteUri = StringWrapper.ToUri(remotePath);
                    return IsRemoteHost(remoteUri);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false only when the host matches a fixed local name or this machine's name,
        /// case-insensitively, and logs that case. If reading the host throws, the error is logged
        /// and the host is treated as remote.
        /// </summary>
        private static bool IsRemoteHost(Uri uri)
        {
            try
            {
                bool isLocal = StringComparer.StringCompare(UriHostReader.GetHost(uri), StringTable.Lookup(71008), true) == 0
                               || StringComparer.StringCompare(UriHostReader.GetHost(uri), MachineNameProvider.GetMachineName(), true) == 0;
                if (isLocal)
                {
                    StaticHolder118.Log(4, 180, StringTable.Lookup(71030), MessageFormatter2.Format(StringTable.Lookup(70982), ValueConverter3.ToText(uri)));
                    return false;
                }
            }
            catch (Exception ex)
            {
                StaticHolder118.Log(4, 185, StringTable.Lookup(71030), ErrorFormatter.Format(StringTable.Lookup(70940), ValueConverter3.ToText(uri), Holder108.GetMessage(ex)));
            }
            return true;
        }

        /// <summary>
        /// Classifies by content: a marker anywhere in the normalised path means DbSql; otherwise
        /// one of two file extensions means DbMsAccess; anything else is DbXml. DbMsAccess32 and
        /// DbMsAccess64 are never returned.
        /// </summary>
        public FloatingDbType GuessFloatingDbType(string path)
        {
            path = StringNormalizer.Normalize(Holder250.Prepare(path));
            if (Holder251.Contains(path, StringTable.Lookup(70684)))
            {
                return FloatingDbType.DbSql;
            }

            string extension = LogFileResolver.GetExtension(path);
            if (Holder400.Matches(extension, StringTable.Lookup(70856)) || Holder400.Matches(extension, StringTable.Lookup(71598)))
            {
                return FloatingDbType.DbMsAccess;
            }

            return FloatingDbType.DbXml;
        }

        /// <summary>
        /// Writes the path into slot 0; ReadFloatingLicenseLocation reads the same slot.
        /// </summary>
        public virtual bool StoreFloatingLicenseLocation(string floatingLicenseDbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            return StoreValue(floatingLicenseDbPath, LocationSlot, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        /// <summary>
        /// Uses the license's maximum offline duration as the requested duration.
        /// </summary>
        public virtual bool SetOfflineMode(bool offline, out string errorMessage)
        {
            return SetOfflineModeEx(offline, OfflineDurationCalculator.GetMaxOfflineDuration(EncryptionSettingsReader.GetLicense(lv)), out errorMessage);
        }

        /// <summary>
        /// Only works while this node, identified by _nodeName, is Activated or AlreadyActivated;
        /// otherwise it returns false with the status message. Each write is combined with &amp;=,
        /// which does not short-circuit, so every write runs and any single failure makes the
        /// result false. errorMessage ends up holding the last write's message and is cleared only
        /// on full success.
        /// </summary>
        public virtual bool SetOfflineModeEx(bool offline, int offlineDuration, out string errorMessage)
        {
            bool userLevelResult;
            bool machineLevelResult;
            bool result = true;

            QlmActivationStatus status = IsFloatingLicenseActivated(_nodeName, out errorMessage);
            if (status != QlmActivationStatus.Activated && status != QlmActivationStatus.AlreadyActivated)
            {
                return false;
            }

            if (offline)
            {
                // Requests above the license maximum are clamped: asking for 200 with a maximum of
                // 72 stores 72.
                if (offlineDuration > OfflineDurationCalculator.GetMaxOfflineDuration(EncryptionSettingsReader.GetLicense(lv)))
                {
                    offlineDuration = OfflineDurationCalculator.GetMaxOfflineDuration(EncryptionSettingsReader.GetLicense(lv));
                }

                // The timer is paused for the offline period; its previous state is saved first so
                // going online can restore it.
                _validationTimerWasEnabled = ValidationTimerEnabled;
                ValidationTimerEnabled = false;

                result &= StoreValue(offline.ToString(), OfflineFlagSlot, out userLevelResult, out machineLevelResult, out errorMessage);
                DateTime offlineStart = Holder094.Now();
                result &= StoreValue(offlineStart.ToString(StringTable.Lookup(71579), Holder290.Culture()), OfflineStartSlot, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreValue(offlineDuration.ToString(), OfflineDurationSlot, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreValue(ValueConverter3.ToText(computerID), ComputerIdSlot, out userLevelResult, out machineLevelResult, out errorMessage);
                // Going offline also stores the activation and computer keys; the online branch
                // below does not clear them.
                result &= KeyStoreWriter.Write(EncryptionSettingsReader.GetLicense(lv), activationKey, computerKey, out userLevelResult, out machineLevelResult, out errorMessage);

                if (result)
                {
                    errorMessage = string.Empty;
                }
            }
            else
            {
                // Restores the state saved when offline mode began, or starts the timer if no
                // offline call was made before.
                ValidationTimerEnabled = _validationTimerWasEnabled;

                result &= StoreValue(offline.ToString(), OfflineFlagSlot, out userLevelResult, out machineLevelResult, out errorMessage);
                // Writing empty strings makes ReadStoredValue report these slots as absent, since
                // it only succeeds on non-empty values.
                result &= StoreValue(string.Empty, OfflineStartSlot, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreValue(string.Empty, OfflineDurationSlot, out userLevelResult, out machineLevelResult, out errorMessage);
                result &= StoreValue(string.Empty, ComputerIdSlot, out userLevelResult, out machineLevelResult, out errorMessage);

                if (result)
                {
                    errorMessage = string.Empty;
                }
            }

            return result;
        }

        /// <summary>
        /// Both this and IsOfflineNode are aliases for IsNodeOffline.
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
        /// Returns true only when the flag slot parses as true, a start time is stored and parses,
        /// and HasOfflineExpired says time remains. wasOffline is true whenever the flag was set,
        /// so a caller can tell an expired offline period (wasOffline true, result false) from
        /// never being offline. Any parse failure is logged and counts as online.
        /// </summary>
        public bool IsNodeOffline(out bool wasOffline, out string message)
        {
            bool isOffline = false;
            string value;
            wasOffline = false;
            message = string.Empty;

            bool found = ReadStoredValue(out value, OfflineFlagSlot);
            if (found)
            {
                try
                {
                    isOffline = BoolParser.Parse(value);
                    if (isOffline)
                    {
                        wasOffline = true;
                        if (ReadStoredValue(out value, OfflineStartSlot))
                        {
                            try
                            {
                                DateTime offlineStart = Holder291.ParseExact(value, StringTable.Lookup(67937), Holder290.Culture());
                                // The read result is ignored; if the stored duration does not
                                // parse, the license maximum set just before stays in effect.
                                ReadStoredValue(out value, OfflineDurationSlot);
                                int offlineDuration = OfflineDurationCalculator.GetMaxOfflineDuration(EncryptionSettingsReader.GetLicense(lv));
                                try
                                {
                                    offlineDuration = IntParser2.Parse(value);
                                }
                                catch
                                {
                                }
                                isOffline = !HasOfflineExpired(offlineStart, offlineDuration, out int remainingHours, out message);
                                // Overwrites the computerID field with the ID saved when offline
                                // mode began.
                                ReadStoredValue(out computerID, ComputerIdSlot);
                            }
                            catch (Exception ex)
                            {
                                isOffline = false;
                                StaticHolder118.Log(1, 10, StringTable.Lookup(67922), Holder108.GetMessage(ex));
                            }
                        }
                        else
                        {
                            isOffline = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    isOffline = false;
                    StaticHolder118.Log(1, 5, StringTable.Lookup(67922), Holder108.GetMessage(ex));
                }
            }

            // While still offline, the saved computer ID is registered again with the validator;
            // the outcome is not checked.
            if (isOffline)
            {
                bool registered = false;
                string registrationError = string.Empty;
                ComputerIdRegistrar.Register(lv, computerID, out registered, out registrationError);
            }

            return isOffline;
        }

        /// <summary>
        /// A duration of -1 means the license maximum. Remaining hours are the duration minus the
        /// hours elapsed since the start, rounded to an int. For example, a duration of 48 with 10
        /// hours elapsed gives 38 (not expired), while 50 hours elapsed gives -2 (expired).
        /// errorMessage is filled in both cases, so it is informational rather than an error flag.
        /// An exception is logged and reported as not expired.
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
                    offlineDuration = OfflineDurationCalculator.GetMaxOfflineDuration(EncryptionSettingsReader.GetLicense(lv));
                }

                TimeSpan elapsed = DateDifferenceCalculator.Subtract(Holder094.Now(), offlineStartDate);
                decimal remaining = DecimalConverter.FromValue(offlineDuration - Holder548.GetTotalHours(ref elapsed));
                remainingHours = DecimalToIntConverter.ToInt(DecimalRounder.Round(remaining));

                expired = remainingHours <= 0;
                if (expired)
                {
                    errorMessage = MessageFormatter2.Format(OfflineExpiredMessage.Get(), (object)HoursNormalizer.Normalize(remainingHours));
                }
                else
                {
                    errorMessage = MessageFormatter2.Format(OfflineRemainingMessage.Get(), (object)remainingHours);
                }
            }
            catch (Exception ex)
            {
                expired = false;
                StaticHolder118.Log(1, 20, StringTable.Lookup(67760), Holder108.GetMessage(ex));
            }
            return expired;
        }

        /// <summary>
        /// Writes value into slot under a fixed value name and reports separately whether the
        /// user-level and machine-level stores succeeded. The overall result comes from the writer.
        /// </summary>
        private bool StoreValue(string value, int slot, out bool userLevelResult, out bool machineLevelResult, out string errorMessage)
        {
            errorMessage = string.Empty;
            userLevelResult = machineLevelResult = false;
            QlmLicense license = EncryptionSettingsReader.GetLicense(lv);
            return LicenseValueWriter.Write(license, value, StringTable.Lookup(65647), slot, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        public virtual bool ReadFloatingLicenseLocation(ref string floatingLicenseDbPath)
        {
            return ReadStoredValue(out floatingLicenseDbPath, LocationSlot);
        }

        /// <summary>
        /// Returns true only when a non-empty value was read, so a stored empty string is
        /// indistinguishable from a missing one.
        /// </summary>
        private bool ReadStoredValue(out string value, int slot)
        {
            value = string.Empty;
            QlmLicense license = EncryptionSettingsReader.GetLicense(lv);
            LicenseValueReader.Read(license, StringTable.Lookup(129109), slot, out value);
            return StringLengthReader.GetLength(value) > 0;
        }

        /// <summary>
        /// Base defaults for user data report failure with a lookup message and leave outputs
        /// empty.
        /// </summary>
        public virtual bool GetUserData1(out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = StringTable.Lookup(129241);
            return false;
        }

        public virtual bool SetUserData1(string userData1, out string errorMsg)
        {
            errorMsg = StringTable.Lookup(129809);
            return false;
        }

        public virtual bool GetUserData1PerNode(string nodeName, out string userData1, out string errorMsg)
        {
            userData1 = string.Empty;
            errorMsg = StringTable.Lookup(129657);
            return false;
        }

        public virtual bool SetUserData1PerNode(string userData1, string nodeName, out string errorMsg)
        {
            errorMsg = StringTable.Lookup(129739);
            return false;
        }

        /// <summary>
        /// Encrypts only when the license is set to Aes; otherwise the value passes through
        /// unchanged. DecryptValue mirrors this, so a value must be decrypted under the same
        /// algorithm setting it was encrypted with.
        /// </summary>
        internal string EncryptValue(string value)
        {
            if (AlgorithmResolver.GetAlgorithm(EncryptionSettingsReader.GetLicense(lv)) == QlmEncryptionAlgorigthm.Aes)
            {
                return Holder100.Encrypt(value, StaticHolder543.GetEncryptionKey(EncryptionSettingsReader.GetLicense(lv)), Holder099.GetSalt());
            }
            return value;
        }

        internal string DecryptValue(string value)
        {
            if (AlgorithmResolver.GetAlgorithm(EncryptionSettingsReader.GetLicense(lv)) == QlmEncryptionAlgorigthm.Aes)
            {
                return StaticHolder135.Decrypt(value, StaticHolder543.GetEncryptionKey(EncryptionSettingsReader.GetLicense(lv)), Holder099.GetSalt());
            }
            return value;
        }

        /// <summary>
        /// Stores dbPath and throws when the write reports success but neither the user-level nor
        /// the machine-level store succeeded. A write that returns false does not throw.
        /// </summary>
        protected void StoreFloatingLicenseLocation()
        {
            if (StoreFloatingLicenseLocation(dbPath, out bool userLevelResult, out bool machineLevelResult, out string errorMessage))
            {
                if (!userLevelResult && !machineLevelResult)
                {
                    string message = ErrorFormatter.Format(StoreFailureMessage.Get(), dbPath, errorMessage);
                    throw Holder374.CreateException(message);
                }
            }
        }

        #region Properties

        /// <summary>
        /// The setter casts to QlmLicense, so assigning any other IQlmLicense implementation throws
        /// InvalidCastException.
        /// </summary>
        public virtual IQlmLicense QlmLicenseObject
        {
            get
            {
                return EncryptionSettingsReader.GetLicense(lv);
            }
            set
            {
                LicenseAssigner.Assign(lv, (QlmLicense)value);
            }
        }

        public virtual string SettingsFile
        {
            set
            {
            }
        }

        /// <summary>
        /// NodeName and Get/SetFloatingNodeName share _nodeName, which SetOfflineModeEx uses for
        /// its activation check.
        /// </summary>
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
        /// Setting false stops the timer; setting true forces AutoReset on and starts it, so it
        /// keeps firing at the current interval.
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
                    _validationTimer.Stop();
                }
                else
                {
                    _validationTimer.AutoReset = value;
                    _validationTimer.Start();
                }
            }
        }

        /// <summary>
        /// Exposed in seconds but stored in milliseconds: setting 30 gives 30000 ms, and the
        /// constructor's default reads back as 20.
        /// </summary>
        public double ValidationTimerInterval
        {
            get
            {
                return _validationTimer.Interval / 1000d;
            }
            set
            {
                _validationTimer.Interval = value * 1000d;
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

        /// <summary>
        /// DbProvider and Get/SetFloatingDbProvider read and write the same _dbProvider field.
        /// </summary>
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
        /// Reads false and ignores writes while lv is null.
        /// </summary>
        public bool AllowDifferentVersions
        {
            get
            {
                if (lv != null)
                {
                    return VersionPolicyReader.Get(lv);
                }
                return false;
            }
            set
            {
                if (lv != null)
                {
                    VersionPolicyWriter.Set(lv, value);
                }
            }
        }

        #endregion
    }
}
