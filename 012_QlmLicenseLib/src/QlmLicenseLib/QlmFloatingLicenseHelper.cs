// ReSharper disable once CheckNamespace
namespace QlmLicenseLib
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    using static QlmLicense;

    /// <summary>
    /// The floating license helper class.
    /// </summary>
    //Mark them as COM visible and give them ProgId and GUIDs. Licenser interfaces must be marked as COM as well.
    [ProgId("Bratelor.QlmFloatingLicenseHelper")]
    [Guid("CB23E5ED-148A-44F0-93A0-ABDB0F7E627F")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseHelper : IQlmFloatingLicenseHelper
    {
        /// <summary>
        /// The floating license.
        /// </summary>
        private QlmLicenseLib.IQlmFloatingLicenseMgr floatingLicense = null;

        private string nodeName = string.Empty;

        public string computerID = string.Empty;

        private string activationKey = string.Empty;

        private string computerKey = string.Empty;

        private string settingsXml = string.Empty;

        private string dbProvider = string.Empty;

        private string dbPassword = "<DB_PASSWORD>";

        private int licenseStatus = 1;

        private string qlmDbPath = string.Empty;

        private FloatingDbType dbType = FloatingDbType.DbXml;

        /// <summary>
        /// Default constructor. Required for interop.
        /// </summary>
        public QlmFloatingLicenseHelper() { }

        /// <summary>
        /// Gets or sets the floating license.
        /// </summary>
        public IQlmFloatingLicenseMgr FloatingLicense
        {
            get
            {
                return this.floatingLicense;
            }

            set
            {
                this.floatingLicense = value;
            }
        }

        /// <summary>
        /// Gets or sets the database type.
        /// </summary>
        public FloatingDbType DbType
        {
            get
            {
                return this.dbType;
            }

            set
            {
                this.dbType = value;
            }
        }

        /// <summary>
        /// Gets or sets the QLM database path.
        /// </summary>
        public string QlmDbPath
        {
            get
            {
                return this.qlmDbPath;
            }

            set
            {
                this.qlmDbPath = value;
            }
        }

        /// <summary>
        /// Gets or sets the node name.
        /// </summary>
        public string NodeName
        {
            get
            {
                return this.nodeName;
            }

            set
            {
                this.nodeName = value;
            }
        }

        /// <summary>
        /// Initialize the floating license helper class. Calling the various
        /// WritePrefix... so you may change where settings are stored after this method.
        /// </summary>
        /// <param name="license">The license object.</param>
        /// <param name="computerID">The computer id.</param>
        /// <param name="nodeName">The client name.</param>
        /// <param name="settingsXml">Settings file. Used to re-initialize the license class.</param>
        /// <param name="dbType">The database type.</param>
        /// <param name="dbProvider">Db Provider. Only assigned vis OLEDB to DB type.</param>
        public void Init(QlmLicenseLib.IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider)
        {
            string msg = string.Empty;
            // The error text is thrown away. Use the overload with the out parameter to find out
            // why Init failed.
            this.Init(license, computerID, nodeName, settingsXml, dbType, dbProvider, out msg);
        }

        /// <summary>
        /// Initializes the floating license helper class.
        /// </summary>
        /// <param name="license">The license object.</param>
        /// <param name="computerID">Computer ID.</param>
        /// <param name="nodeName">The node name.</param>
        /// <param name="settingsXml">Settings file. Used to re-initialize the license class.</param>
        /// <param name="dbType">The database type.</param>
        /// <param name="dbProvider">Db Provider. Only assigned vis OLEDB to DB type.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <returns>True if successful; otherwise false.</returns>
        public bool Init(QlmLicenseLib.IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider, out string errorMessage)
        {
            bool retVal = true;
            errorMessage = string.Empty;

            this.computerID = computerID;
            this.nodeName = nodeName;
            this.settingsXml = settingsXml;
            this.dbType = dbType;
            this.dbProvider = dbProvider;

            try
            {
                // Settings are loaded before a manager is built so the license object is
                // configured when the manager takes it.
                license.LoadSettings(settingsXml);

                if (dbType == FloatingDbType.DbXml)
                {
                    // The XML store uses the file-based manager. Both managers need the concrete
                    // QlmLicense, so the cast throws for any other IQlmLicense implementation, and
                    // the catch reports that as a failed Init.
                    this.floatingLicense = new QlmFloatingLicenseMgr(this.NodeName, (QlmLicense)license);
                }
                else
                {
                    // Database-backed stores are supported only on Windows. This exits before
                    // floatingLicense is assigned and without setting errorMessage, so the helper
                    // stays unusable.
                    if (!System.OperatingSystem.IsWindows())
                        return false;

                    this.floatingLicense = new QlmFloatingLicenseMgrDb(this.NodeName, (QlmLicense)license);
                }

                this.floatingLicense.DbProvider = dbProvider;
                // Fills qlmDbPath with the stored location. An empty path later means no shared
                // store, and the node is reported as unregistered.
                this.floatingLicense.ReadFloatingLicenseLocation(ref this.qlmDbPath);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Get floating license source: database or file.
        /// </summary>
        /// <returns>Path of the floating license database/file.</returns>
        public string GetFloatingLicenseLocation()
        {
            // Without a manager, the last known path is returned unchanged.
            if (this.floatingLicense != null)
            {
                this.floatingLicense.ReadFloatingLicenseLocation(ref this.qlmDbPath);
            }

            return this.qlmDbPath;
        }

        /// <summary>
        /// Determine the license kind.
        /// </summary>
        /// <param name="licenseValid">License valid.</param>
        /// <param name="activationKey">The activation key.</param>
        /// <returns>The license kind.</returns>
        public ELicenseKind GetLicenseKind(bool licenseValid, string activationKey)
        {
            var dbXml = this.GetFloatingLicenseLocation();

            if (licenseValid)
            {
                // A valid license with no shared store is treated as node-locked. With a store, it
                // counts as the master.
                if (string.IsNullOrEmpty(dbXml))
                {
                    return ELicenseKind.NodeLocked;
                }

                return ELicenseKind.FloatingMaster;
            }

            if (string.IsNullOrEmpty(dbXml))
            {
                return ELicenseKind.Undetermined;
            }

            // With a shared store but no valid local license, the presence of an activation key
            // separates a master from a plain node.
            if (string.IsNullOrEmpty(activationKey))
            {
                return ELicenseKind.FloatingNode;
            }

            return ELicenseKind.FloatingMaster;
        }

        /// <summary>
        /// Load the database.
        /// </summary>
        /// <param name="reRegisterLicense">True if the license should be activated again.</param>
        /// <param name="reRegisterDb">True if the database should be registered again.</param>
        /// <param name="isOffline">True if offline.</param>
        /// <param name="wasOffline">Was offline before.</param>
        /// <param name="activationStatus">Activation status.</param>
        /// <param name="errorMessage">Error message.</param>
        /// <param name="offlineError">Offline error message.</param>
        /// <returns>True if the database was loaded successfully.</returns>
        public bool Load(out bool reRegisterLicense,
                           out bool reRegisterDb,
                           out bool isOffline,
                           out bool wasOffline,
                           out QlmActivationStatus activationStatus,
                           out string errorMessage,
                           out string offlineError)
        {
            var result = false;
            var msg = string.Empty;

            reRegisterLicense = false;
            reRegisterDb = false;
            isOffline = false;
            wasOffline = false;
            offlineError = string.Empty;
            errorMessage = string.Empty;
            activationStatus = QlmActivationStatus.Undefined;

            try
            {
                this.qlmDbPath = this.GetFloatingLicenseLocation();

                if (!string.IsNullOrEmpty(this.qlmDbPath))
                {
                    // Load the file and create it if it doesn't exist. This can happen if
                    // the license has been renewed and the database has not been downloaded yet
                    // - or the database file has been deleted
                    if (!this.floatingLicense.InitializeDb(this.qlmDbPath, this.dbPassword, false, out bool isAccessible, out errorMessage))
                    {
                        // We're offline
                        // We hold on to this as InitializeDb will reset it
                        isOffline = this.floatingLicense.IsOffline(out wasOffline, out offlineError);

                        // When offline, Load returns true with activationStatus still Undefined,
                        // so callers must check isOffline instead of treating the result as a
                        // validated license.
                        if (isOffline)
                        {
                            return true;
                        }

                        if (wasOffline)
                        {
                            // The offline license has expired
                            activationStatus = QlmActivationStatus.OfflineLicenseExpired;
                            // The thrown message is caught below and becomes errorMessage, and
                            // Load returns false. activationStatus keeps OfflineLicenseExpired
                            // because the catch does not reset it.
                            throw new Exception(offlineError);
                        }

                        // Db file could not be accessed, probably cloud link. Get a new license
                        reRegisterDb = true;
                        // reRegisterDb is set before the throw so the flag survives into the catch
                        // block, which only copies the message.
                        throw new Exception(errorMessage + offlineError);
                    }

                    // We're back online
                    isOffline = this.floatingLicense.IsOffline(out wasOffline, out offlineError);

                    // Turn off offline status if the file is accessible
                    if (wasOffline)
                    {
                        // Runs only after InitializeDb has succeeded, so offline mode is cleared
                        // only once the file is reachable again. This overwrites errorMessage, but
                        // any later exception replaces it again.
                        this.floatingLicense.SetOfflineMode(false, out errorMessage);
                    }

                    // See if the database could be loaded or if it needed to be
                    // created because it did not exist
                    if (isAccessible)
                    {
                        // The server check runs first. ValidateLicense overwrites both reRegister
                        // flags, so flags set by a failed server check survive only because
                        // ValidateLicense is skipped in that case.
                        if (this.ValidateOnServer(out reRegisterLicense, out reRegisterDb, out msg))
                        {
                            result = this.ValidateLicense(out reRegisterLicense, out reRegisterDb, out activationStatus, out msg);
                        }

                        if (!result)
                        {
                            throw new Exception(msg);
                        }
                    }
                    else
                    {
                        // Database was not accessible, get a new license
                        reRegisterLicense = true;
                    }
                }
                else
                {
                    // An empty location means no shared store is configured, so Load returns false
                    // with an empty errorMessage and only reRegisterDb set.
                    reRegisterDb = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Validates a floating license.
        /// </summary>
        /// <param name="reRegisterLicense">True if the license should be (re)activated.</param>
        /// <param name="reRegisterDb">True if the database should be (re) registered.</param>
        /// <param name="activationStatus">The activation status.</param>
        /// <param name="message">Error message if any.</param>
        /// <returns>True if the license is valid.</returns>
        public bool ValidateLicense(out bool reRegisterLicense,
                                      out bool reRegisterDb,
                                      out QlmActivationStatus activationStatus,
                                      out string message)
        {
            var retVal = true;
            message = string.Empty;
            reRegisterLicense = false;
            reRegisterDb = false;
            activationStatus = QlmActivationStatus.Undefined;

            try
            {
                if (!string.IsNullOrEmpty(QlmDbPath))
                {
                    // The second argument is passed as true. A failed location check asks only for
                    // the database to be registered again and never takes a seat.
                    if (!this.floatingLicense.ValidateLicenseLocation(this.QlmDbPath, true, out activationStatus, out message))
                    {
                        reRegisterDb = true;
                        return false;
                    }

                    // Takes a seat for this node and refreshes licenseStatus as a side effect.
                    activationStatus = this.RegisterNode(out message);

                    if (activationStatus == QlmActivationStatus.Activated || activationStatus == QlmActivationStatus.AlreadyActivated)
                    {
                        retVal = true;
                    }
                    else if (activationStatus == QlmActivationStatus.FailedToActivate)
                    {
                        reRegisterLicense = true;
                        retVal = false;
                    }
                    else if (activationStatus == QlmActivationStatus.NoMoreLicenses)
                    {
                        // No seat is free. No re-registration is requested, since a new license
                        // would not add seats.
                        retVal = false;
                    }
                    else if (activationStatus == QlmActivationStatus.DbNotFound)
                    {
                        reRegisterDb = true;
                        retVal = false;
                    }
                    else if (activationStatus == QlmActivationStatus.InvalidLicense)
                    {
                        // Both branches set the same flags, so an invalid license always asks for
                        // the license and the database to be registered again, whatever the status
                        // bits hold.
                        if (this.IsTrue(this.licenseStatus, 4) &&
                            this.IsTrue(this.licenseStatus, 64))
                        {
                            reRegisterLicense = true;
                            reRegisterDb = true;
                            retVal = false;
                        }
                        else
                        {
                            reRegisterLicense = true;
                            reRegisterDb = true;
                            retVal = false;
                        }
                    }
                    else if (activationStatus == QlmActivationStatus.NotActivated || activationStatus == QlmActivationStatus.DbNoLicense)
                    {
                        reRegisterLicense = true;
                        reRegisterDb = true;
                        retVal = false;
                    }
                }
                else
                {
                    // With no shared store, both the license and the database must be set up from
                    // scratch. The catch below treats any exception the same way.
                    reRegisterLicense = true;
                    reRegisterDb = true;
                    retVal = false;
                }
            }
            catch
            {
                reRegisterLicense = true;
                reRegisterDb = true;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Validate the license on server.
        /// </summary>
        /// <param name="reRegisterLicense">True if license should be (re)activated.</param>
        /// <param name="reRegisterDb">True if Db should be (re)registered.</param>
        /// <param name="returnMsg">Return message. Used for reporting errors with validation.</param>
        /// <returns>True if the license is valid.</returns>
        public bool ValidateOnServer(out bool reRegisterLicense, out bool reRegisterDb, out string returnMsg)
        {
            bool result = true;
            reRegisterLicense = false;
            returnMsg = string.Empty;
            reRegisterDb = false;

            // When server validation is turned off on the license object, this always succeeds
            // without contacting the server.
            if (!this.floatingLicense.QlmLicenseObject.ValidateOnServer)
            {
                return true;
            }

            string errMsg = string.Empty;
            EServerErrorCode errCode = EServerErrorCode.NoError;

            // Create an empty LicenseInfo() object
            ILicenseInfo licInfo = new LicenseInfo();

            // Get the activation key
            string ak = this.floatingLicense.GetActivationKey();
            string ck = this.floatingLicense.GetComputerKey();
            string id = this.floatingLicense.GetComputerID();

            // The first argument is passed empty and the sixth as false. The outcome drives
            // reactivation, unregistering, or a request to register again.
            if (!this.floatingLicense.QlmLicenseObject.ValidateLicenseOnServerEx2(
                string.Empty,
                ak,
                ck,
                id,
                Environment.MachineName,
                false,
                // same computer
                ref licInfo,
                out errCode,
                out errMsg))
            {
                // Server validation fail
                if (errCode == EServerErrorCode.License_ComputerKeyMismatch)
                {
                    // Key could be old. Attempt quiet auto-reactivation
                    // Activation should override to include the same key - not to generate
                    // a new key
                    if (this.ReactivateKey(ak, id, out string computerKey))
                    {
                        // A computer key mismatch is fixed by quietly reactivating the same
                        // activation key and storing the new computer key. If reactivation fails,
                        // control falls through to the failure flags below.
                        this.floatingLicense.RegisterLicense(ak, computerKey, id);
                        return true;
                    }
                }
                else if (errCode == EServerErrorCode.License_Revoked || errCode == EServerErrorCode.License_Illegal)
                {
                    // Remove the license
                    this.floatingLicense.UnregisterLicense();
                }

                reRegisterLicense = true;
                reRegisterDb = true;
                returnMsg = errMsg;

                return false;
            }

            if (errCode == EServerErrorCode.NoError)
            {
                // We're super nice - if any of the settings has changed on the server
                // we automatically fetch the new key, no questions asked.
                // This means you don't need to set DemoVersion, ResetIds or QlmAllowUpgrade
                // when validating - we take care of that automatically for you.
                // We could fetch the key on every validation - but it made no sense
                if (licInfo.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(licInfo.NewFeatures) || licInfo.NewFloatingSeats != -1)
                {

                    if (this.ReactivateKey(ak, id, out string computerKey))
                    {
                        this.floatingLicense.RegisterLicense(ak, computerKey, id);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Re-activate the license key.
        /// </summary>
        /// <param name="ak">The activation key.</param>
        /// <param name="computerID">New computer ID.</param>
        /// <param name="computerKey">New computer key.</param>
        /// <returns>True if the (new) key was activated successfully.</returns>
        private bool ReactivateKey(string ak, string computerID, out string computerKey)
        {
            bool retVal = false;
            computerKey = string.Empty;

            // Re-activation
            string results = string.Empty;
            // The return value is ignored. Success is judged only by whether ParseResults accepts
            // the returned text.
            this.floatingLicense.QlmLicenseObject.ReactivateLicense(string.Empty, ak, computerID, out results);

            ILicenseInfo licInfo = new LicenseInfo();
            string errMsg = string.Empty;

            if (this.floatingLicense.QlmLicenseObject.ParseResults(results, ref licInfo, ref errMsg))
            {
                retVal = true;
                // computerKey stays empty unless parsing succeeds, so callers register a key only
                // when this returns true.
                computerKey = licInfo.ComputerKey;
            }

            return retVal;
        }

        /// <summary>
        /// Test if the bits of one value are all set in the other.
        /// </summary>
        /// <param name="nVal1">Value 1.</param>
        /// <param name="nVal2">Value 2.</param>
        /// <returns>True if either value's bits are contained in the other.</returns>
        private bool IsTrue(int nVal1, int nVal2)
        {
            // True when either value's bits are a subset of the other's. Example: IsTrue(4, 6) is
            // true because 4 & 6 == 4; IsTrue(4, 2) is false because 4 & 2 == 0 matches neither. A
            // zero in either argument always gives true.
            var retVal = ((nVal1 & nVal2) == nVal1) || ((nVal1 & nVal2) == nVal2);

            if (retVal)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Register the node.
        /// </summary>
        /// <param name="message">Error message if any.</param>
        /// <returns>Activation status.</returns>
        public QlmActivationStatus RegisterNode(out string message)
        {
            message = string.Empty;
            var returnValue = this.floatingLicense.ActivateFloatingLicense(this.NodeName, out message);
            // Cached here so the InvalidLicense branch of ValidateLicense can test the status
            // bits. It holds 1 until RegisterNode has run once.
            this.licenseStatus = (int)this.floatingLicense.QlmLicenseObject.GetStatus();
            return returnValue;
        }

        /// <summary>
        /// Unregister the node.
        /// </summary>
        /// <param name="message">Error message if any.</param>
        /// <returns>True if successful; otherwise false.</returns>
        public bool UnregisterNode(out string message)
        {
            message = string.Empty;
            // Releases the seat held under this node name. The name must match the one used in
            // RegisterNode, or the seat stays taken.
            return this.floatingLicense.ReleaseFloatingLicense(this.NodeName, out message);
        }
    }
}
