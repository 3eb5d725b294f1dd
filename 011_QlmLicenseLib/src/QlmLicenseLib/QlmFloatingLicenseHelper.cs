using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using QlmLicenseLib.PlugIns;

namespace QlmLicenseLib
{
    [ProgId("Bratelor.QlmFloatingLicenseHelper")]
    [Guid("CB23E5ED-148A-44F0-93A0-ABDB0F7E627F")]
    [ComVisible(true)]
    [ToolboxItem(false)]
    public class QlmFloatingLicenseHelper : IQlmFloatingLicenseHelper
    {
        IQlmFloatingLicenseMgr floatingLicense = null;
        string nodeName = string.Empty;

        public string computerID = string.Empty;
        string activationKey = string.Empty;
        string computerKey = string.Empty;
        string settingsXml = string.Empty;

        string dbProvider = string.Empty;
        string dbPassword = "<db-password>";
        int licenseStatus = 1;

        string qlmDbPath = string.Empty;
        FloatingDbType dbType = FloatingDbType.DbXml;

        public QlmFloatingLicenseHelper()
        {
        }

        public IQlmFloatingLicenseMgr FloatingLicense
        {
            get { return this.floatingLicense; }
            set { this.floatingLicense = value; }
        }

        public FloatingDbType DbType
        {
            get { return dbType; }
            set { dbType = value; }
        }

        public string QlmDbPath
        {
            get { return qlmDbPath; }
            set { qlmDbPath = value; }
        }

        public string NodeName
        {
            get { return this.nodeName; }
            set { this.nodeName = value; }
        }

        public void Init(IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider)
        {
            string errorMessage;
            Init(license, computerID, nodeName, settingsXml, dbType, dbProvider, out errorMessage);
        }

        public bool Init(IQlmLicense license, string computerID, string nodeName, string settingsXml, FloatingDbType dbType, string dbProvider, out string errorMessage)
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
                license.LoadSettings(settingsXml);

                if (dbType == FloatingDbType.DbXml)
                    floatingLicense = new QlmFloatingLicenseMgr(NodeName, (QlmLicense)license);
                else
                {
#if NET5_0_OR_GREATER
                    if (!OperatingSystem.IsWindows())
                    {
                        return false;
                    }

#endif

                    floatingLicense = new QlmFloatingLicenseMgrDb(NodeName, (QlmLicense)license);
                }

                floatingLicense.DbProvider = dbProvider;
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
            if (floatingLicense != null)
                floatingLicense.ReadFloatingLicenseLocation(ref qlmDbPath);

            return qlmDbPath;
        }


        public ELicenseKind GetLicenseKind(bool licenseValid, string activationKey)
        {
            string dbPath = GetFloatingLicenseLocation();

            if (licenseValid)
            {
                if (string.IsNullOrEmpty(dbPath))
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
                if (string.IsNullOrEmpty(dbPath))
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
            bool licenseValid = false;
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
                qlmDbPath = this.GetFloatingLicenseLocation();
                if (!string.IsNullOrEmpty(qlmDbPath))
                {
                    if (!floatingLicense.InitializeDb(qlmDbPath, dbPassword, false, out bool dbExists, out errorMessage))
                    {
                        isOffline = floatingLicense.IsOffline(out wasOffline, out offlineError);
                        if (isOffline)
                            return true;

                        if (wasOffline)
                        {
                            activationStatus = QlmActivationStatus.OfflineLicenseExpired;
                            throw new Exception(offlineError);
                        }
                        reRegisterDb = true;
                        throw new Exception(errorMessage + offlineError);
                    }
                    else
                    {
                        isOffline = floatingLicense.IsOffline(out wasOffline, out offlineError);
                        if (wasOffline)
                            floatingLicense.SetOfflineMode(false, out errorMessage);

                        if (dbExists)
                        {
                            if (ValidateOnServer(out reRegisterLicense, out reRegisterDb, out message))
                            {
                                licenseValid = ValidateLicense(out reRegisterLicense, out reRegisterDb, out activationStatus, out message);
                            }

                            if (!licenseValid)
                            {
                                throw new Exception(message);
                            }
                        }
                        else
                        {
                            reRegisterLicense = true;
                        }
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
            return licenseValid;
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
                if (!string.IsNullOrEmpty(this.QlmDbPath))
                {
                    if (!floatingLicense.ValidateLicenseLocation(this.QlmDbPath, true, out activationStatus, out message))
                    {
                        reRegisterDb = true;
                        return false;
                    }

                    activationStatus = RegisterNode(out message);

                    if (activationStatus == QlmActivationStatus.Activated || activationStatus == QlmActivationStatus.AlreadyActivated)
                    {
                        retVal = true;
                    }
                    else
                    if (activationStatus == QlmActivationStatus.FailedToActivate)
                    {
                        reRegisterLicense = true;
                        retVal = false;
                    }
                    else
                    if (activationStatus == QlmActivationStatus.NoMoreLicenses)
                    {
                        retVal = false;
                    }
                    else
                    if (activationStatus == QlmActivationStatus.DbNotFound)
                    {
                        reRegisterDb = true;
                        retVal = false;
                    }
                    else
                    if (activationStatus == QlmActivationStatus.InvalidLicense)
                    {
                        if (IsTrue(licenseStatus, 4) &&
                            IsTrue(licenseStatus, 64))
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
                    else
                    if (activationStatus == QlmActivationStatus.NotActivated || activationStatus == QlmActivationStatus.DbNoLicense)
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
                    return false;
                }
            }
            catch
            {
                reRegisterLicense = true;
                reRegisterDb = true;
                return false;
            }
            return retVal;
        }

        public bool ValidateOnServer(out bool reRegisterLicense, out bool reRegisterDb, out string returnMsg)
        {
            bool retVal = true;

            reRegisterLicense = false;
            returnMsg = string.Empty;
            reRegisterDb = false;

            if (!floatingLicense.QlmLicenseObject.ValidateOnServer)
                return true;

            string message = string.Empty;
            EServerErrorCode errorCode = EServerErrorCode.NoError;
            ILicenseInfo licenseInfo = new LicenseInfo();
            string activationKey = floatingLicense.GetActivationKey();
            string computerKey = floatingLicense.GetComputerKey();
            string computerID = floatingLicense.GetComputerID();

            if (!floatingLicense.QlmLicenseObject.ValidateLicenseOnServerEx2(string.Empty, activationKey, computerKey, computerID, Environment.MachineName, false, ref licenseInfo, out errorCode, out message))
            {
                if (errorCode == EServerErrorCode.License_ComputerKeyMismatch)
                {
                    if (ReactivateKey(activationKey, computerID, out computerKey))
                    {
                        floatingLicense.RegisterLicense(activationKey, computerKey, computerID);
                        return true;
                    }
                }
                else
                if (errorCode == EServerErrorCode.License_Revoked
                    || errorCode == EServerErrorCode.License_Illegal)
                {
                    floatingLicense.UnregisterLicense();
                }
                reRegisterLicense = true;
                reRegisterDb = true;
                returnMsg = message;
                return false;
            }

            if (errorCode == EServerErrorCode.NoError)
            {
                bool newRelease = (licenseInfo.NewExpiryDate != DateTime.MinValue || !string.IsNullOrEmpty(licenseInfo.NewFeatures) || licenseInfo.NewFloatingSeats != -1);
                if (newRelease)
                {
                    string computerKey2 = string.Empty;
                    if (ReactivateKey(activationKey, computerID, out computerKey2))
                    {
                        floatingLicense.RegisterLicense(activationKey, computerKey2, computerID);
                    }
                }
            }

            return retVal;
        }

        private bool ReactivateKey(string ak, string computerID, out string computerKey)
        {
            bool retVal = false;
            computerKey = string.Empty;
            string xmlResult = string.Empty;
            floatingLicense.QlmLicenseObject.ReactivateLicense(string.Empty, ak, computerID, out xmlResult);

            ILicenseInfo keyInfo = new LicenseInfo();
            string message = string.Empty;

            if (floatingLicense.QlmLicenseObject.ParseResults(xmlResult, ref keyInfo, ref message))
            {
                retVal = true;
                computerKey = keyInfo.ComputerKey;
            }

            return retVal;
        }

        private bool IsTrue(int nVal1, int nVal2)
        {
            return ((nVal1 & nVal2) == nVal1 || (nVal1 & nVal2) == nVal2) ? true : false;
        }

        public QlmActivationStatus RegisterNode(out string message)
        {
            message = string.Empty;
            QlmActivationStatus ret = floatingLicense.ActivateFloatingLicense(this.NodeName, out message);
            this.licenseStatus = (int)floatingLicense.QlmLicenseObject.GetStatus();
            return ret;
        }

        public bool UnregisterNode(out string message)
        {
            message = string.Empty;
            return floatingLicense.ReleaseFloatingLicense(this.NodeName, out message);
        }
    }
}
