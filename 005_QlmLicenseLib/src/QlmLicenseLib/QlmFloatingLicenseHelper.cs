/*
 * Wraps a floating-license manager so that a host, including COM clients through the ProgId and
 * Guid, can set up, load and validate a floating license for one named node. Init must run first:
 * it loads settings into the license, picks the XML-backed or database-backed manager by
 * FloatingDbType, and reads the shared license location into qlmDbPath. Load then opens that
 * location and handles offline mode. For a newly created store it runs ValidateOnServer and then
 * ValidateLicense, which claims a seat through RegisterNode. The reRegisterLicense and
 * reRegisterDb out flags tell the caller which registration step to repeat.
 */
using System;
using System.ComponentModel;

using System.Runtime.InteropServices;

namespace QlmLicenseLib
{
    [ComVisible(true)]
    [ProgId("Bratelor.QlmFloatingLicenseHelper")]
    [Guid("CB23E5ED-148A-44F0-93A0-ABDB0F7E627F")]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseHelper : IQlmFloatingLicenseHelper
    {
        /// <summary>
        /// Null until Init or the FloatingLicense setter assigns a manager. Most methods
        /// dereference it without a check, so one of them must run first.
        /// </summary>
        IQlmFloatingLicenseMgr floatingLicense = null;
        string nodeName = string.Empty;
        public string computerID = string.Empty;
        string activationKey = string.Empty;
        string computerKey = string.Empty;
        string settingsXml = string.Empty;
        string dbProvider = string.Empty;
        string dbPassword = "<db-password>";

        /// <summary>
        /// Bit flags from the license object's last GetStatus call. RegisterNode refreshes them,
        /// and ValidateLicense tests them with IsTrue.
        /// </summary>
        int licenseStatus = 1;


        /// <summary>
        /// Cached shared location of the floating license, refreshed from the manager by Init,
        /// GetFloatingLicenseLocation and Load. Empty means no location is on record.
        /// </summary>
        string qlmDbPath = string.Empty;
        FloatingDbType dbType = FloatingDbType.DbXml;

        public QlmFloatingLicenseHelper()
        {
        }

        #region IQlmFloatingLicenseHelper Members

        public IQlmFloatingLicenseMgr FloatingLicense
        {
            get
            {
                return floatingLicense;
            }
            set
            {
                floatingLicense = value;
            }
        }

        public FloatingDbType DbType
        {
            get
            {
                return dbType;
            }
            set
            {
                dbType = value;
            }
        }

        public string QlmDbPath
        {
            get
            {
                return qlmDbPath;
            }
            set
            {
                qlmDbPath = value;
            }
        }

        public string NodeName
        {
            get
            {
                return nodeName;
            }
            set
            {
                nodeName = value;
            }
        }

        /// <summary>
        /// Convenience overload that throws away both the error message and the success result of
        /// the full Init.
        /// </summary>
        public void Init(IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider)
        {
            string errorMessage;
            Init(license, computerID, nodeName, settingsXml, dbType, dbProvider, out errorMessage);
        }

        public bool Init(IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider, out string errorMessage)
        {
            bool bRet = true;
            errorMessage = string.Empty;

            // These are stored before the try, so the fields keep the new values even when loading
            // settings or creating the manager fails.
            this.computerID = computerID;
            this.nodeName = nodeName;
            this.settingsXml = settingsXml;
            this.dbType = dbType;
            this.dbProvider = dbProvider;

            try
            {
                // Settings are loaded into the license before the manager is built from that same
                // license object.
                license.LoadSettings(settingsXml);

                if (dbType == FloatingDbType.DbXml)
                {
                    // The cast needs the concrete QlmLicense type. Any other IQlmLicense
                    // implementation throws InvalidCastException, which the catch turns into
                    // errorMessage and a false result.
                    floatingLicense = new QlmFloatingLicenseMgr(NodeName, (QlmLicense)license);
                }
                else
                {
                    // The database-backed manager is only created on Windows. On other systems
                    // Init returns false with errorMessage left empty and floatingLicense
                    // unchanged.
                    if (!OperatingSystem.IsWindows())
                        return false;
                    floatingLicense = new QlmFloatingLicenseMgrDb(NodeName, (QlmLicense)license);
                }
                floatingLicense.DbProvider = dbProvider;

                // Fills qlmDbPath through ref with the location the manager has on record.
                floatingLicense.ReadFloatingLicenseLocation(ref qlmDbPath);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                bRet = false;
            }
            return bRet;
        }
      
        /// <summary>
        /// Without a manager it returns the cached path unchanged, so before Init the result is
        /// whatever QlmDbPath was last set to.
        /// </summary>
        public string GetFloatingLicenseLocation()
        {
            if (floatingLicense != null)
            {
                floatingLicense.ReadFloatingLicenseLocation(ref qlmDbPath);
            }
            return qlmDbPath;
        }

        /// <summary>
        /// Example: a valid license with an empty location is NodeLocked, and with a location it is
        /// FloatingMaster. An invalid one with a location is FloatingNode without an activation key
        /// and FloatingMaster with one. With no location it is Undetermined. The activationKey
        /// parameter only matters in the invalid case.
        /// </summary>
        public ELicenseKind GetLicenseKind(bool licenseValid, string activationKey)
        {
            string path = GetFloatingLicenseLocation();
            ELicenseKind licenseKind;
            if (licenseValid)
            {
                if (string.IsNullOrEmpty(path)) licenseKind = ELicenseKind.NodeLocked;
                else licenseKind = ELicenseKind.FloatingMaster;
            }
            else
            {
                if (string.IsNullOrEmpty(path)) licenseKind = ELicenseKind.Undetermined;
                else
                {
                    if (string.IsNullOrEmpty(activationKey)) licenseKind = ELicenseKind.FloatingNode;
                    else licenseKind = ELicenseKind.FloatingMaster;
                }
            }
            return licenseKind;
        }

        /// <summary>
        /// Returns true only when the store opened and both server and node validation passed, or
        /// when the manager reports offline mode. Every other outcome returns false, with the out
        /// flags and errorMessage saying why.
        /// </summary>
        public bool Load(out bool reRegisterLicense, out bool reRegisterDb, out bool isOffline, out bool wasOffline, out QlmActivationStatus activationStatus, out string errorMessage, out string offlineError)
        {
            bool bRet = false;
            string message = string.Empty;

            reRegisterLicense = false;
            reRegisterDb = false;
            isOffline = false;
            wasOffline = false;
            offlineError = string.Empty;

            errorMessage = string.Empty;
            activationStatus = QlmActivationStatus.Undefined;
            try
            {
                // If Init never ran and the cached path is not empty, the next call throws on the
                // null manager and the catch reports that exception's message.
                qlmDbPath = GetFloatingLicenseLocation();
                if (!string.IsNullOrEmpty(qlmDbPath))
                {
                    bool newDb;
                    // Opening failed, so offline mode decides whether the caller may go on.
                    if (!floatingLicense.InitializeDb(qlmDbPath, dbPassword, false, out newDb, out errorMessage))
                    {
                        isOffline = floatingLicense.IsOffline(out wasOffline, out offlineError);
                        if (isOffline)
                        {
                            // Offline use counts as success here: activationStatus stays Undefined
                            // and no validation runs.
                            return true;
                        }

                        if (wasOffline)
                        {
                            activationStatus = QlmActivationStatus.OfflineLicenseExpired;
                            // The exceptions thrown in these branches are caught below, which
                            // copies their message into errorMessage and returns false.
                            throw new Exception(offlineError);
                        }
                        else
                        {
                            reRegisterDb = true;
                            throw new Exception(errorMessage + offlineError);
                        }
                    }
                    // Reached only after a successful open. A store that was previously offline is
                    // switched back to online mode.
                    isOffline = floatingLicense.IsOffline(out wasOffline, out offlineError);
                    if (wasOffline)
                    {
                        floatingLicense.SetOfflineMode(false, out errorMessage);
                    }
                    // Only a store that InitializeDb reports as new is validated here. An existing
                    // one returns false with reRegisterLicense set.
                    if (newDb)
                    {
                        //Validate Node on server
                        if (ValidateOnServer(out reRegisterLicense, out reRegisterDb, out message))
                        {
                            // ValidateLicense runs only if the server check passed, and it
                            // overwrites the flags that ValidateOnServer set.
                            bRet = ValidateLicense(out reRegisterLicense, out reRegisterDb, out activationStatus, out message);
                        }
                        if (!bRet)
                            throw new Exception(message);
                    }
                    else
                    {
                        reRegisterLicense = true;
                    }
                }
                else
                {
                    // No location is on record, so the caller must register the store.
                    reRegisterDb = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return bRet;
        }

        /// <summary>
        /// Checks the cached location, then claims a seat for NodeName; the status RegisterNode
        /// returns decides which out flags are set. Statuses not handled below leave bRet true with
        /// both flags false.
        /// </summary>
        public bool ValidateLicense(out bool reRegisterLicense, out bool reRegisterDb, out QlmActivationStatus activationStatus, out string message)
        {
            bool bRet = true;
            message = string.Empty;
            reRegisterLicense = false;
            reRegisterDb = false;
            activationStatus = QlmActivationStatus.Undefined;
            try
            {
                // Uses the cached path through the QlmDbPath property without reading it again
                // from the manager.
                if (!string.IsNullOrEmpty(QlmDbPath))
                {
                    if (!floatingLicense.ValidateLicenseLocation(QlmDbPath, true, out activationStatus, out message))
                    {
                        reRegisterDb = true;
                        return false;
                    }

                    activationStatus = RegisterNode(out message);
                    if (activationStatus == QlmActivationStatus.Activated || activationStatus == QlmActivationStatus.AlreadyActivated)
                    {
                        bRet = true;
                    }
                    else if (activationStatus == QlmActivationStatus.FailedToActivate)
                    {
                        reRegisterLicense = true;
                        bRet = false;
                    }
                    else if (activationStatus == QlmActivationStatus.NoMoreLicenses)
                    {
                        bRet = false;
                    }
                    else if (activationStatus == QlmActivationStatus.DbNotFound)
                    {
                        reRegisterDb = true;
                        bRet = false;
                    }
                    else if (activationStatus == QlmActivationStatus.InvalidLicense)
                    {
                        // licenseStatus here is the value RegisterNode stored a few lines above.
                        if (IsTrue(licenseStatus, 4)
                            && IsTrue(licenseStatus, 64))
                        {
                            reRegisterLicense = true;
                            reRegisterDb = true;
                            bRet = false;
                        }
                        else
                        {
                            reRegisterLicense = true;
                            reRegisterDb = true;
                            bRet = false;
                        }
                    }
                    else if (activationStatus == QlmActivationStatus.NotActivated ||
                                activationStatus == QlmActivationStatus.DbNoLicense)
                    {
                        reRegisterLicense = true;
                        reRegisterDb = true;
                        bRet = false;
                    }
                }
                else
                {
                    reRegisterLicense = true;
                    reRegisterDb = true;
                    bRet = false;
                }
            }
            catch
            {
                // Any exception, including one from a null manager, is reported as needing both
                // registrations instead of being rethrown.
                reRegisterLicense = true;
                reRegisterDb = true;
                bRet = false;
            }
            return bRet;
        }

        /// <summary>
        /// Returns true at once when the license object has server validation turned off. Otherwise
        /// it sends the stored activation key, computer key and computer ID, plus this machine's
        /// name, to the server.
        /// </summary>
        public bool ValidateOnServer(out bool reRegisterLicense, out bool reRegisterDb, out string returnMsg)
        {
            bool bRet = true;

            reRegisterLicense = false;
            returnMsg = string.Empty;
            reRegisterDb = false;

            if (!floatingLicense.QlmLicenseObject.ValidateOnServer)
            {
                return true;
            }

            string serverReturnMsg = string.Empty;
            EServerErrorCode errorCode = EServerErrorCode.NoError;

            ILicenseInfo licInfo = new LicenseInfo();

            string actKey = floatingLicense.GetActivationKey();
            string computerKey = floatingLicense.GetComputerKey();
            string computerID = floatingLicense.GetComputerID();

            if (!floatingLicense.QlmLicenseObject.ValidateLicenseOnServerEx2(string.Empty, actKey, computerKey, computerID, Environment.MachineName, false, ref licInfo, out errorCode, out serverReturnMsg))
            {
                // On a computer-key mismatch the key is reactivated and stored locally, and the
                // method returns true. If reactivation fails, it falls through to the failure
                // flags below.
                if (errorCode == EServerErrorCode.License_ComputerKeyMismatch)
                {
                    //Auto-correct license
                    string key;
                    if (ReactivateKey(actKey, computerID, out key))
                    {
                        floatingLicense.RegisterLicense(actKey, key, computerID);
                        return true;
                    }
                }
                else if (errorCode == EServerErrorCode.License_Revoked
                            || errorCode == EServerErrorCode.License_Illegal)
                {
                    // A revoked or illegal license is removed from the manager before the caller
                    // is told to register again.
                    floatingLicense.UnregisterLicense();
                }

                reRegisterLicense = true;
                reRegisterDb = true;
                returnMsg = serverReturnMsg;
                bRet = false;
            }
            else
            {
                //License was accepted
                if (errorCode == EServerErrorCode.NoError)
                {
                    // DateTime.MinValue, an empty feature string and -1 seats mean the server sent
                    // no change. Any change triggers fetching a fresh computer key; for example,
                    // NewFloatingSeats of 5 alone makes checkCompKey true.
                    bool checkCompKey = licInfo.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(licInfo.NewFeatures) || licInfo.NewFloatingSeats != -1;

                    if (checkCompKey)
                    {
                        string key;
                        if (ReactivateKey(actKey, computerID, out key))
                        {
                            floatingLicense.RegisterLicense(actKey, key, computerID);
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Success depends on ParseResults over the server reply, not on the ReactivateLicense call
        /// itself. On failure computerKey stays empty.
        /// </summary>
        private bool ReactivateKey(string ak, string computerID, out string computerKey)
        {
            bool bRet = false;
            computerKey = string.Empty;
            string serverReturnMsg = string.Empty;

            floatingLicense.QlmLicenseObject.ReactivateLicense(string.Empty, ak, computerID, out serverReturnMsg);

            ILicenseInfo licInfo = new LicenseInfo();
            string message = string.Empty;
            if (floatingLicense.QlmLicenseObject.ParseResults(serverReturnMsg, ref licInfo, ref message))
            {
                bRet = true;
                computerKey = licInfo.ComputerKey;
            }

            return bRet;
        }

        /// <summary>
        /// True when the bits of either value are all contained in the other. With 68 and 4: 68
        /// &amp; 4 = 4, which equals nVal2, so true. With 1 and 4: 1 &amp; 4 = 0, which matches
        /// neither, so false. A zero in either argument always gives true.
        /// </summary>
        private bool IsTrue(int nVal1, int nVal2)
        {
            if ((nVal1 & nVal2) == nVal1
                || (nVal1 & nVal2) == nVal2)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Claims a floating seat for NodeName, then caches the license object's status flags in
        /// licenseStatus for ValidateLicense.
        /// </summary>
        public QlmActivationStatus RegisterNode(out string message)
        {
            message = string.Empty;

            QlmActivationStatus activationStatus;
            activationStatus = floatingLicense.ActivateFloatingLicense(NodeName, out message);

            licenseStatus = (int)floatingLicense.QlmLicenseObject.GetStatus();

            return activationStatus;
        }

        /// <summary>
        /// Releases the seat held under NodeName. The result and message come straight from the
        /// manager.
        /// </summary>
        public bool UnregisterNode(out string message)
        {
            message = string.Empty;

            bool bRet = false;
            bRet = floatingLicense.ReleaseFloatingLicense(NodeName, out message);
            return bRet;
        }

        #endregion
    }
}
