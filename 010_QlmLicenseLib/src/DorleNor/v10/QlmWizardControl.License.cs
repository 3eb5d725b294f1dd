// Written for part 010: the wizard's licence engine. Nothing in 010's wizard made its `license`; 012's version of the
// wizard (012 QlmWizardControl.Initialization.cs, not built) rebuilds it in InitializeLicense, called first by its activation,
// validation and connection check (where 010 calls ActivationStarter.Start / aqus) and by its LoadData before the keys
// are read (here: EndInit's WizardInitializer, before the pages' PostInitialize). Written from that method and from
// 010's settings, which mark licenseDefinitionDirty and hand their values to the engine under these names.
using QlmLicenseLib;

namespace DorleNor.v10
{
    public partial class QlmWizardControl
    {
        /// <summary>Makes the licence anew from the wizard's settings when none exists or a setting of its definition
        /// changed; else the licence is kept as it stands.</summary>
        protected internal virtual void InitializeLicense()
        {
            if (!licenseDefinitionDirty && license != null)
                return;
            license = new QlmLicense();
            license.DefineProduct(productID, productName, majorVersion, minorVersion, encryptionKey, persistenceKey);
            license.CommunicationEncryptionKey = communicationEncryptionKey;
            license.QlmPublicKey = publicKey;
            license.QlmRSAPublicKey = rsaPublicKey;
            license.QlmPreviousPublicKeys = previousPublicKeys;
            license.QlmPreviousRSAPublicKeys = previousRsaPublicKeys;
            license.QlmLicenseBinding = licenseType;
            license.QlmCommunicationProtocolType = communicationProtocolType;
            license.QlmLicenseServerUrl = webServiceUrl;
            license.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
            license.StoreKeysLocation = storeKeysTo;
            license.StoreKeysOptions = storeKeysOption;
            license.QlmStoreKeysCommonDataFolder = storeKeysCommonDataFolder;
            license.QlmStoreKeysCommonDataFilename = storeKeysCommonDataFilename;
            license.QlmEncryptLicenseKeysInStore = encryptLicenseKeysInStore ? QlmEncryptionAlgorigthm.Aes : QlmEncryptionAlgorigthm.None;
            license.QlmEnableAnalytics = enableAnalytics;
            license.EvaluationPerUser = evaluationPerUser;
            license.AllowGenericKeys = QlmAllowGenericKeys;
            license.SimulatedDate = simulatedDate;
            license.ExpiryDateRoundHoursUp = expiryDateRoundHoursUp;
            license.SimulateNoConnectivity = simulateNoConnectivity;
            license.OverrideKeyStoreRegistry = overrideKeyStoreRegistry;
            license.FavorMachineLevelLicenseKey = favorMachineLevelLicenseKey;
            license.EnableMultiByte = enableMultiByte;
            license.LimitTerminalServerInstances = limitTerminalServerInstances;
            license.ValidateOnServer = validateLicenseOnServer;
            license.MaxServerSideValidationFrequency = maxServerSideValidationFrequency;
            license.EnableSoapExtension = enableSoapExtension;
            license.EnableClientLanguageDetection = enableClientLanguageDetection;
            license.Timeout = QlmTimeout;
            license.MaxDaysOffline = maxDaysOffline;
            license.MaxDaysOfflineDuringTrial = maxDaysOfflineDuringTrial;
            license.OfflinePeriodExceededAction = offlinePeriodExceededAction;
            license.ApplicationVersion = applicationVersion;
            license.QlmRedirectorUrl = redirectorUrl;
            license.DisasterRecoveryEnabled = !StringHelper.IsNullOrEmptyOrWhiteSpace(redirectorUrl);
            license.QlmLicenseBindingPerFeature = licenseBindingPerFeature;
            license.QlmFloatingDbPassword = floatingDbPassword;
            license.QlmFloatingLicenseMaxOfflineDuration = floatingLicenseMaxOfflineDuration;
            license.QlmFloatingLicenseDbPath = floatingLicenseDbPath;
            license.DownloadLicenseFileAfterActivation = downloadLicenseFile;
            license.LicenseFilePath = licenseFilePath;
            license.DownloadProductPropertiesAfterActivation = downloadProductProperties;
            license.ProductPropertiesFilePath = productPropertiesPath;
            licenseDefinitionDirty = false;
        }
    }
}
