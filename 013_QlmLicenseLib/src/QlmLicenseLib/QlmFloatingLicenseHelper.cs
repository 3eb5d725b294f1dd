/*
 * Wraps a floating-license manager for COM and .NET callers. Init loads the license settings,
 * picks an XML-file or database-backed manager, and reads the stored floating-license location
 * into qlmDbPath. Load opens that location, handles the offline cases, and on a newly opened store
 * runs ValidateOnServer and then ValidateLicense, which claims a seat through RegisterNode.
 * Results come back as a boolean plus out flags telling the caller whether the license key, the
 * floating store, or both must be registered again. The manager, node name and store path are
 * instance state, so Init must run before Load, ValidateLicense, ValidateOnServer, RegisterNode or
 * UnregisterNode, which use the manager without a null check.
 */
using QlmAspService;
using QlmLicenseLib;
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    [Guid("CB23E5ED-148A-44F0-93A0-ABDB0F7E627F")]
    [ComVisible(true)]
    [ProgId("Bratelor.QlmFloatingLicenseHelper")]
    [System.ComponentModel.ToolboxItem(false)]
    public class QlmFloatingLicenseHelper : IQlmFloatingLicenseHelper
    {
        /// <summary>
        /// Set only by Init or the FloatingLicense setter; it stays null until then.
        /// </summary>
        private IQlmFloatingLicenseMgr floatingLicense = null;
        private string nodeName = string.Empty;
        public string computerID = string.Empty;
        private string activationKey = string.Empty;
        private string computerKey = string.Empty;
        private string settingsXml = string.Empty;
        private string dbProvider = string.Empty;
        /// <summary>
        /// Passed to InitializeDb each time Load opens the floating store.
        /// </summary>
        private string dbPassword = "<db-password>";
        /// <summary>
        /// Status bit flags from the license object, refreshed by every RegisterNode; it starts at
        /// 1 until the first registration.
        /// </summary>
        private int licenseStatus = 1;
        /// <summary>
        /// Filled through a ref argument by ReadFloatingLicenseLocation; an empty value means no
        /// floating store is configured.
        /// </summary>
        private string qlmDbPath = string.Empty;
        private FloatingDbType dbType = FloatingDbType.DbXml;

        public QlmFloatingLicenseHelper()
        {
        }

        public IQlmFloatingLicenseMgr FloatingLicense { get => floatingLicense; set => floatingLicense = value; }
        public FloatingDbType DbType { get => dbType; set => dbType = value; }
        public string QlmDbPath { get => qlmDbPath; set => qlmDbPath = value; }
        public string NodeName { get => nodeName; set => nodeName = value; }

        public void Init(IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider)
        {
            // Any failure is discarded here; callers who need the reason use the overload that
            // returns it.
            string errorMessage;
            Init(license, computerID, nodeName, settingsXml, dbType, dbProvider, out errorMessage);
        }
        public bool Init(IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider, out string errorMessage)
        {
            bool retVal = true;
            errorMessage = string.Empty;
            this.computerID = computerID;
            // This must be assigned before the manager is built below, because the constructors
            // read it back through the NodeName property.
            this.nodeName = nodeName;
            this.settingsXml = settingsXml;
            this.dbType = dbType;
            this.dbProvider = dbProvider;
            try
            {
                // Settings are loaded into the license before the manager wraps it, so the manager
                // sees the configured license.
                license.LoadSettings(settingsXml);
                if (dbType == FloatingDbType.DbXml)
                {
                    // The cast throws for an IQlmLicense that is not a QlmLicense; the catch below
                    // turns that into a false result with the exception text.
                    floatingLicense = new QlmFloatingLicenseMgr(NodeName, (QlmLicense)license);
                }
                else
                {
                    // The database manager is only created on Windows; elsewhere Init returns
                    // false with an empty error message and the manager stays null.
                    if (!OperatingSystem.IsWindows())
                        return false;
                    floatingLicense = new QlmFloatingLicenseMgrDb(NodeName, (QlmLicense)license);
                }
                floatingLicense.DbProvider = dbProvider;
                // This reads the store location now, so GetLicenseKind and Load see it without a
                // further read.
                floatingLicense.ReadFloatingLicenseLocation(ref qlmDbPath);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                retVal = false;
            }

            return retVal;
        }
        public string GetFloatingLicenseLocation()
        {
            // Without a manager, the last cached path is returned unchanged, which is empty before
            // Init.
            if (floatingLicense != null)
            {
                floatingLicense.ReadFloatingLicenseLocation(ref qlmDbPath);
            }
            return qlmDbPath;
        }
        public ELicenseKind GetLicenseKind(bool licenseValid, string activationKey)
        {
            // Classifies the license from two facts: whether it is valid and whether a floating
            // store location exists. For example, an invalid license with a store path and an
            // empty activation key gives FloatingNode, while the same case with a key gives
            // FloatingMaster.
            string qlmDbPath = GetFloatingLicenseLocation();

            if (licenseValid)
            {
                if (string.IsNullOrEmpty(qlmDbPath))
                {
                    return ELicenseKind.NodeLocked;
                }
                else
                {
                    return ELicenseKind.FloatingMaster;
                }

            }
            else
            {
                if (string.IsNullOrEmpty(qlmDbPath))
                {
                    return ELicenseKind.Undetermined;
                }
                else
                {
                    if (string.IsNullOrEmpty(activationKey))
                    {
                        return ELicenseKind.FloatingNode;
                    }
                    else
                    {
                        return ELicenseKind.FloatingMaster;
                    }
                }
            }
        }
        public bool Load(out bool reRegisterLicense, out bool reRegisterDb, out bool isOffline, out bool wasOffline, out QlmActivationStatus activationStatus, out string errorMessage, out string offlineError)
        {
            bool retVal = false;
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

                // An empty location skips all database work and only sets reRegisterDb, so Load
                // returns false without an error message.
                qlmDbPath = GetFloatingLicenseLocation();
                if (!string.IsNullOrEmpty(qlmDbPath))
                {
                    bool isNewDb;
                    if (!floatingLicense.InitializeDb(qlmDbPath, dbPassword, false, out isNewDb, out errorMessage))
                    {
                        // The store could not be opened, so the offline state decides the result:
                        // while still offline, Load returns true with isOffline set and no
                        // validation.
                        isOffline = floatingLicense.IsOffline(out wasOffline, out offlineError);
                        if (isOffline)
                        {
                            return true;
                        }
                        // A store that was offline and no longer is reports OfflineLicenseExpired;
                        // the throw lands in the catch below, which copies the message into
                        // errorMessage.
                        if (wasOffline)
                        {
                            activationStatus = QlmActivationStatus.OfflineLicenseExpired;
                            throw new Exception(offlineError);
                        }
                        reRegisterDb = true;
                        throw new Exception(errorMessage + offlineError);
                    }
                    // The store opened, so any earlier offline mode is cleared before validation.
                    isOffline = floatingLicense.IsOffline(out wasOffline, out offlineError);
                    if (wasOffline)
                    {
                        floatingLicense.SetOfflineMode(false, out errorMessage);
                    }
                    // Only a newly opened store is validated; on the server first, then locally
                    // with a seat claim. Any failure throws so its message reaches errorMessage.
                    if (isNewDb)
                    {
                        if (ValidateOnServer(out reRegisterLicense, out reRegisterDb, out message))
                        {
                            retVal = ValidateLicense(out reRegisterLicense, out reRegisterDb, out activationStatus, out message);
                        }
                        if (!retVal)
                        {
                            throw new Exception(message);
                        }
                    }
                    else
                    {
                        // An existing store is not validated here; Load returns false and asks the
                        // caller to register the license again.
                        reRegisterLicense = true;
                    }
                }
                else
                {
                    reRegisterDb = true;
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }
            return retVal;
        }

        public bool ValidateLicense(out bool reRegisterLicense, out bool reRegisterDb, out QlmActivationStatus activationStatus, out string message)
        {
            bool retVal = true;
            message = string.Empty;
            reRegisterLicense = false;
            reRegisterDb = false;
            activationStatus = QlmActivationStatus.Undefined;
            try
            {
                // This reads the cached path that Init or Load filled; an empty path asks for both
                // the key and the store to be registered again.
                if (!string.IsNullOrEmpty(QlmDbPath))
                {
                    if (!floatingLicense.ValidateLicenseLocation(QlmDbPath, true, out activationStatus, out message))
                    {
                        reRegisterDb = true;
                        return false;
                    }
                    // A seat is claimed only after the location validates. Each status below maps
                    // to a return value and re-register flags, and statuses not listed keep the
                    // true default set above.
                    activationStatus = RegisterNode(out message);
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
                        retVal = false;
                    }
                    else if (activationStatus == QlmActivationStatus.DbNotFound)
                    {
                        reRegisterDb = true;
                        retVal = false;
                    }
                    else if (activationStatus == QlmActivationStatus.InvalidLicense)
                    {
                        {
                            // Both branches set the same flags, so an invalid license always asks
                            // for both the key and the store to be registered again.
                            if (IsTrue(licenseStatus, 4) && IsTrue(licenseStatus, 64))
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
                    reRegisterLicense = true;
                    reRegisterDb = true;
                    retVal = false;
                }

            }
            catch
            {
                // Any exception from the manager is treated as needing a full re-registration, not
                // passed on to the caller.
                reRegisterLicense = true;
                reRegisterDb = true;
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Validate the license <b>QlmLicense</b> using the assigned activation key and computer key.
        /// </summary>
        /// <returns>Results of the validation. True is license is still valid, false otherwise.</returns>
        public bool ValidateOnServer(out bool reRegisterLicense, out bool reRegisterDb, out string returnMsg)
        {
            bool retVal = true;
            reRegisterLicense = false;
            returnMsg = string.Empty;
            reRegisterDb = false;

            // When server validation is turned off on the license object, the check counts as
            // passed and no flags are set.
            if (!floatingLicense.QlmLicenseObject.ValidateOnServer) return true;

            string returnMessage = string.Empty;
            EServerErrorCode serverReturnCode = EServerErrorCode.NoError;
            ILicenseInfo licInfo = new LicenseInfo();
            
            // The key, computer key and computer ID are read from the stored floating license, not
            // from this class's own fields.
            string ak = floatingLicense.GetActivationKey();
            string computerKey = floatingLicense.GetComputerKey();
            string dkComputerId = floatingLicense.GetComputerID();

            if (!floatingLicense.QlmLicenseObject.ValidateLicenseOnServerEx2(string.Empty, ak, computerKey, dkComputerId, System.Environment.MachineName, false, ref licInfo, out serverReturnCode, out returnMessage))
            {
                
                // A computer-key mismatch is repaired by reactivating for this computer ID and
                // storing the new key; if reactivation fails, control falls through to the
                // re-register result below.
                if (serverReturnCode == EServerErrorCode.License_ComputerKeyMismatch)
                {
                    //reactivate the product with this computer id to recover from the computer mismatch error.

                    if (this.ReactivateKey(ak, dkComputerId, out string newComputerKey))
                    {
                        floatingLicense.RegisterLicense(ak, newComputerKey, dkComputerId);
                        return true;
                    }

                }
                else if (serverReturnCode == EServerErrorCode.License_Revoked ||
                    serverReturnCode == EServerErrorCode.License_Illegal)
                {
                    // Revoked or illegal licenses are removed from the store before the failure is
                    // reported.
                    floatingLicense.UnregisterLicense();
                }
                reRegisterLicense = true;
                reRegisterDb = true;
                returnMsg = returnMessage;
                return false;
            }
            else
            {
                // check if the license has been edited to include new date
                if (serverReturnCode == EServerErrorCode.NoError)
                {
                    //if the license has been edited with new settings valid then try to reactivate and save new key.
                    bool editedLicense = licInfo.NewExpiryDate != DateTime.MinValue
                        || !string.IsNullOrEmpty(licInfo.NewFeatures) || licInfo.NewFloatingSeats != -1;

                    // The server marks an edit by a set expiry date (not DateTime.MinValue), a
                    // non-empty feature list, or a seat count other than -1; any of these triggers
                    // a reactivation to pick up the new key.
                    if (editedLicense)
                    {
                        if (this.ReactivateKey(ak, dkComputerId, out string newComputerKey))
                        {
                            floatingLicense.RegisterLicense(ak, newComputerKey, dkComputerId);
                        }
                    }
                }
                // The result stays true even if the reactivation after an edit fails, since the
                // current license already validated.
                return retVal;
            }
        }

        private bool ReactivateKey(string ak, string computerID, out string computerKey)
        {
            bool retVal = false;
            computerKey = string.Empty;
            string returnMessage = string.Empty;
            // Success is decided by whether ParseResults can read the reply message, and the new
            // computer key is taken from the parsed result.
            floatingLicense.QlmLicenseObject.ReactivateLicense(string.Empty, ak, computerID, out returnMessage);
            ILicenseInfo licInfo = new LicenseInfo();
            string inMessage = string.Empty;
            if (floatingLicense.QlmLicenseObject.ParseResults(returnMessage, ref licInfo, ref inMessage))
            {
                retVal = true;
                computerKey = licInfo.ComputerKey;
            }
            return retVal;
        }
        private bool IsTrue(int nVal1, int nVal2)
        {
            // True when one value's bits are all contained in the other's. For example, IsTrue(1,
            // 4): 1 & 4 is 0, which equals neither 1 nor 4, so the result is false; IsTrue(6, 4)
            // gives 4, which equals the second value, so the result is true.
            if (((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2))
            {
                return true;
            }
            return false;
        }
        public QlmActivationStatus RegisterNode(out string message)
        {
            message = string.Empty;
            // Claims a floating seat for this node; the license status read just after it is what
            // ValidateLicense tests with IsTrue.
            QlmActivationStatus retVal = floatingLicense.ActivateFloatingLicense(NodeName, out message);
            licenseStatus = floatingLicense.QlmLicenseObject.GetStatus();
            return retVal;
        }

        public bool UnregisterNode(out string message)
        {
            message = string.Empty;
            // Releases the seat held under the same NodeName that RegisterNode used, so the node
            // name must not change between the two calls.
            bool retVal = floatingLicense.ReleaseFloatingLicense(NodeName, out message);
            return retVal;
        }
    }
}
