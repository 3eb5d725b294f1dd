// Written for part 010: the members of the licence engine that part 010's activation wizard (DorleNor.v10.QlmWizardControl
// and its pages) calls and that stand nowhere in the code base. Most are the wizard's names for the engine's own
// properties and calls (one-line forwards); the request builders make the licence server address (a GET with its query)
// that the wizard's registration page sends (its registration goes through the library's AddUserEx3).
using System;
using System.Collections.Generic;
using System.Text;
using MelleVio;

namespace QlmLicenseLib
{
    public partial class QlmLicense
    {
        // ---- settings under the wizard's names ----

        public string QlmLicenseServerUrl { get { return DefaultWebServiceUrl; } set { DefaultWebServiceUrl = value; } }
        public string QlmRedirectorUrl { get { return RedirectorUrl; } set { RedirectorUrl = value; } }
        public bool DisasterRecoveryEnabled { get { return EnableDRSite; } set { EnableDRSite = value; } }
        public string QlmStoreKeysCommonDataFolder { get { return StoreKeysCommonDataFolder; } set { StoreKeysCommonDataFolder = value; } }
        public string QlmStoreKeysCommonDataFilename { get { return StoreKeysCommonDataFilename; } set { StoreKeysCommonDataFilename = value; } }
        public string QlmLicenseBindingPerFeature { get { return LicenseBindingPerFeature; } set { LicenseBindingPerFeature = value; } }
        public ELicenseBinding QlmLicenseBinding { get { return LicenseBinding; } set { LicenseBinding = value; } }
        public string QlmCommunicationEncryptionKey { get { return CommunicationEncryptionKey; } set { CommunicationEncryptionKey = value; } }
        public int QlmCommunicationProtocolType { get { return CommunicationProtocolType; } set { CommunicationProtocolType = value; } }
        public string QlmFloatingDbPassword { get { return FloatingDbPassword; } set { FloatingDbPassword = value; } }
        public int QlmFloatingLicenseMaxOfflineDuration { get { return FloatingLicenseMaxOfflineDuration; } set { FloatingLicenseMaxOfflineDuration = value; } }
        public string QlmFloatingLicenseDbPath { get { return FloatingLicenseDbPath; } set { FloatingLicenseDbPath = value; } }
        public QlmEncryptionAlgorigthm QlmEncryptLicenseKeysInStore { get { return EncryptionAlgorithm; } set { EncryptionAlgorithm = value; } }
        public bool QlmEnableAnalytics { get { return PublishAnalytics; } set { PublishAnalytics = value; } }
        public string QlmVersion { get { return Version; } set { Version = value; } }
        public string QlmPublicKey { get { return PublicKey; } set { PublicKey = value; } }
        public string QlmPreviousPublicKeys { get { return PreviousPublicKeys; } set { PreviousPublicKeys = value; } }
        public string QlmRSAPublicKey { get { return RsaPublicKey; } set { RsaPublicKey = value; } }
        public string QlmPreviousRSAPublicKeys { get { return PreviousRsaPublicKeys; } set { PreviousRsaPublicKeys = value; } }
        public bool DownloadLicenseFileAfterActivation { get { return DownloadLicenseFile; } set { DownloadLicenseFile = value; } }
        public bool DownloadProductPropertiesAfterActivation { get { return DownloadProductProperties; } set { DownloadProductProperties = value; } }
        public bool EnableMultiByte { get { return EnableMultibyte; } set { EnableMultibyte = value; } }
        public DateTime SimulatedDate { get { return SimulatedDateTime; } set { SimulatedDateTime = value; } }
        public bool ReportPostActivationErrors { get { return ReportErrors; } }

        /// <summary>The identifier of this computer the licence binds to.</summary>
        public string ComputerID { get { return ComputerIdentifier; } }

        /// <summary>The status of the last validation.</summary>
        public ELicenseStatus LicenseStatus { get { return GetStatus(); } }

        /// <summary>The licence's key is a cloud licence.</summary>
        public bool IsCloudLicense { get { return IsLicenseTypeACloudLicense(LicenseType); } }

        /// <summary>The folder the licence keeps its files in (the keys' common-data folder), with a closing separator.</summary>
        public string DataFolder { get { return GetStoreKeysFolder() + System.IO.Path.DirectorySeparatorChar; } }

        /// <summary>The settings file LoadSettingsFromFile reads.</summary>
        public string SettingsFile { get; set; }

        public void LoadSettingsFromFile()
        {
            LoadSettings(Environment.ExpandEnvironmentVariables(SettingsFile));
        }

        /// <summary>The settings file is intact (signed by the product's key): ValidateSettingsFile.</summary>
        public bool CheckFileIntegrity(string settingsFile, ref string message)
        {
            return ValidateSettingsFile(settingsFile, out message);
        }

        /// <summary>A key of this type is activated before use.</summary>
        public bool IsActivationRequired(ELicenseType licenseType)
        {
            return IsActivationLicense(licenseType);
        }

        /// <summary>The floating trial and subscription types, which the wizard's QlmIsLicenseValid counts as not valid (as
        /// its twin in the licence controls' QlmBaseControlProperties does).</summary>
        public bool LicenseTypeAllowed(ELicenseType licenseType)
        {
            return licenseType == ELicenseType.TrialFloatingActivation || licenseType == ELicenseType.TrialFloatingComputerKey
                || licenseType == ELicenseType.SubscriptionFloatingActivation || licenseType == ELicenseType.SubscriptionFloatingComputerKey;
        }

        public static ILicenseInfo CreateLicenseInfoInterface()
        {
            return new LicenseInfo();
        }

        // ---- keys and the wizard's user data (the engine's store) ----

        public bool GetActivationDetails(ref string activationKey, ref string computerKey)
        {
            return ReadKeys(ref activationKey, ref computerKey);
        }

        public bool ReadUserData(string name, string legacyName, int index, ref string value)
        {
            return ReadCookie(name, legacyName, index, out value);
        }

        /// <summary>Stores a value; the flags tell whether the per-user and the per-machine store took it.</summary>
        public bool WriteUserData(string value, string name, int index, ref bool userLevelResult, ref bool machineLevelResult, ref string errorMessage)
        {
            return StoreCookie(value, name, index, out userLevelResult, out machineLevelResult, out errorMessage);
        }

        // ---- activation ----

        public static void ActivateWithAuthorizationCode(QlmLicense license, string webServiceUrl, string authorizationCode, string computerID, string computerName,
            string qlmVersion, string userData, string affiliateID, string email, bool incrementActivationCount, ref string response)
        {
            license.ActivateLicenseByAuthorizationCodeEx2(webServiceUrl, authorizationCode, computerID, computerName, qlmVersion, userData, affiliateID, email,
                incrementActivationCount, out response);
        }

        public static void ActivateWithUserAccount(QlmLicense license, string webServiceUrl, string username, string password, string computerID, string computerName,
            string qlmVersion, string userData, string affiliateID, bool incrementActivationCount, ref string response)
        {
            license.ActivateLicenseByBasicAuthentication(webServiceUrl, username, password, computerID, computerName, qlmVersion, userData, affiliateID,
                incrementActivationCount, out response);
        }

        /// <summary>Activates an activation (or trial) key for a user, with the product properties the server enforces.</summary>
        public static void ActivateWithTrialKey(QlmLicense license, string webServiceUrl, string activationKey, string email, string computerID, string computerName,
            string qlmVersion, string userData, string affiliateID, QlmAspService.EComputerType computerType, bool privacyConsent, bool incrementActivationCount,
            string enforceProductProperties, ref string response)
        {
            license.ActivateLicenseForUserEx4(webServiceUrl, activationKey, email, computerID, computerName, qlmVersion, userData, affiliateID, computerType,
                privacyConsent, incrementActivationCount, enforceProductProperties, out response);
        }

        /// <summary>The computer key the server returned validates here for the computer id; message is the engine's.</summary>
        public bool ValidateActivation(string activationKey, string computerKey, string computerID, ref string message)
        {
            string result = ValidateLicenseEx(computerKey, computerID);
            if (!string.IsNullOrEmpty(result))
                message = result;
            int status = (int)GetStatus();
            int unusable = (int)(ELicenseStatus.EKeyInvalid | ELicenseStatus.EKeyProductInvalid | ELicenseStatus.EKeyVersionInvalid | ELicenseStatus.EKeyExpired
                | ELicenseStatus.EKeyTampered | ELicenseStatus.EKeyMachineInvalid | ELicenseStatus.EKeyRevoked);
            return (status & (int)(ELicenseStatus.EKeyPermanent | ELicenseStatus.EKeyDemo)) != 0 && (status & unusable) == 0;
        }

        /// <summary>After an activation: the keys and the e-mail are stored (012's wizard calls StoreKeysEx2 here); the
        /// flags tell whether the user-level and machine-level writes succeeded, errorMessage why they failed.</summary>
        public bool PostActivation(string activationKey, string computerKey, string email, ref bool skipErrorReport, ref bool errorHandled, ref string errorMessage)
        {
            return StoreKeysEx2(activationKey, computerKey, email, out skipErrorReport, out errorHandled, out errorMessage);
        }

        /// <summary>Validates a cloud licence on the licence server (ValidateLicenseOnServerEx2): errorCode tells why it failed.</summary>
        public static bool ResetCloudLicense(QlmLicense license, string webServiceUrl, string activationKey, string computerKey, string computerID, string computerName,
            bool autoReactivate, ref ILicenseInfo licenseInfo, ref EServerErrorCode errorCode, ref string message)
        {
            return license.ValidateLicenseOnServerEx2(webServiceUrl, activationKey, computerKey, computerID, computerName, autoReactivate, ref licenseInfo,
                out errorCode, out message);
        }

        // ---- requests the registration page sends (GET on the licence server) ----

        /// <summary>Activation of the product for the user registered on this computer (the e-mail in the store).</summary>
        public void GetActivationRequest(string webServiceUrl, string computerID, string computerName, string password, string userData1, string userData2,
            string userData3, ref string request)
        {
            string activationKey = string.Empty, computerKey = string.Empty, email = string.Empty;
            ReadKeysEx(ref activationKey, ref computerKey, ref email);
            request = BuildServerRequest(webServiceUrl, "ActivateKey",
                new KeyValuePair<string, string>("email", email), new KeyValuePair<string, string>("password", password),
                new KeyValuePair<string, string>("productID", ProductID.ToString()), new KeyValuePair<string, string>("majorVersion", MajorVersion.ToString()),
                new KeyValuePair<string, string>("minorVersion", MinorVersion.ToString()), new KeyValuePair<string, string>("computerID", computerID),
                new KeyValuePair<string, string>("computerName", computerName), new KeyValuePair<string, string>("qlmVersion", Version),
                new KeyValuePair<string, string>("userData1", userData1), new KeyValuePair<string, string>("userData2", userData2),
                new KeyValuePair<string, string>("userData3", userData3));
        }

        /// <summary>Registration of a customer: the library's AddUserEx3 (the server's POST, no route takes a GET) adds the user
        /// and fills the record from the reply; request is that reply. No route of the server reads notifyUser.</summary>
        public void GetCustomerRequest(string webServiceUrl, IQlmCustomerInfo customerInfo, bool notifyUser, ref string request)
        {
            AddUserEx3(webServiceUrl, customerInfo, false, false, out request);
        }

        /// <summary>A setting of the licence server (by name and section).</summary>
        public void GetSettingRequest(string webServiceUrl, string name, string section, ref string request)
        {
            request = BuildServerRequest(webServiceUrl, "GetServerSetting",
                new KeyValuePair<string, string>("name", name), new KeyValuePair<string, string>("section", section));
        }

        /// <summary>The licence server's address (the given one, else the engine's), the operation, and its query.</summary>
        private string BuildServerRequest(string webServiceUrl, string operation, params KeyValuePair<string, string>[] values)
        {
            string server = string.IsNullOrEmpty(webServiceUrl) ? DefaultWebServiceUrl : webServiceUrl;
            StringBuilder request = new StringBuilder(server == null ? string.Empty : server.TrimEnd('/'));
            request.Append('/').Append(operation);
            for (int i = 0; i < values.Length; i++)
            {
                request.Append(i == 0 ? '?' : '&').Append(Uri.EscapeDataString(values[i].Key)).Append('=');
                request.Append(Uri.EscapeDataString(values[i].Value ?? string.Empty));
            }
            return request.ToString();
        }
    }
}
