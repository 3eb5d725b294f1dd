namespace QlmWebService.Properties {
    
    
    /// <summary>
    ///    Provides strongly typed access to all settings.
    /// </summary>
    public class Settings {
        
        public static Microsoft.Extensions.Configuration.IConfiguration _config;
        
        private static bool HasConfigValue(string tag) {
            if ((_config != null)) {
                if (Microsoft.Extensions.Configuration.ConfigurationExtensions.Exists(_config.GetSection(tag))) {
                    return true;
                }
            }
            return false;
        }
        
        private static Settings defaultInstance = new Settings();
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string communicationEncryptionKey {
            get {
                if (HasConfigValue("communicationEncryptionKey")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "communicationEncryptionKey")));
                }
                return ResourceStrings.GetString(39828);
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string dataEncryptionKey {
            get {
                if (HasConfigValue("dataEncryptionKey")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "dataEncryptionKey")));
                }
                return "";
            }
        }
        
        public global::System.Collections.Specialized.StringCollection genericEmailProviders {
            get {
                if (HasConfigValue("genericEmailProviders")) {
                    string[] genericProvidersValues = Microsoft.Extensions.Configuration.ConfigurationBinder.Get<string[]>(_config.GetSection("genericEmailProviders"));
                    System.Collections.Specialized.StringCollection genericProviders = new System.Collections.Specialized.StringCollection();
                    if ((genericProvidersValues != null)) {
                        genericProviders.AddRange(genericProvidersValues);
                    }
                    return genericProviders;
                }
                return null;
            }
        }
        
        public global::System.Collections.Specialized.StringCollection bannedEmailProviders {
            get {
                if (HasConfigValue("bannedEmailProviders")) {
                    string[] bannedProvidersValues = Microsoft.Extensions.Configuration.ConfigurationBinder.Get<string[]>(_config.GetSection("bannedEmailProviders"));
                    System.Collections.Specialized.StringCollection bannedProviders = new System.Collections.Specialized.StringCollection();
                    if ((bannedProvidersValues != null)) {
                        bannedProviders.AddRange(bannedProvidersValues);
                    }
                    return bannedProviders;
                }
                return null;
            }
        }
        
        public string defaultDbSchema {
            get {
                if (HasConfigValue("defaultDbSchema")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "defaultDbSchema")));
                }
                return ResourceStrings.GetString(33856);
            }
        }
        
        public string defaultQlmVersion {
            get {
                if (HasConfigValue("defaultQlmVersion")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "defaultQlmVersion")));
                }
                return ResourceStrings.GetString(45741);
            }
        }
        
        public string emailLicenseKeysDefaultEmailTemplate {
            get {
                if (HasConfigValue("emailLicenseKeysDefaultEmailTemplate")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "emailLicenseKeysDefaultEmailTemplate")));
                }
                return ResourceStrings.GetString(45789);
            }
        }
        
        public string qlmVersion {
            get {
                if (HasConfigValue("qlmVersion")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "qlmVersion")));
                }
                return ResourceStrings.GetString(41927);
            }
        }
        
        public string offlineActivationSuccessMessage {
            get {
                if (HasConfigValue("offlineActivationSuccessMessage")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "offlineActivationSuccessMessage")));
                }
                return "";
            }
        }
        
        public string licenseFileName {
            get {
                if (HasConfigValue("licenseFileName")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "licenseFileName")));
                }
                return ResourceStrings.GetString(41828);
            }
        }
        
        public string productPropertiesFilename {
            get {
                if (HasConfigValue("productPropertiesFilename")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "productPropertiesFilename")));
                }
                return ResourceStrings.GetString(42179);
            }
        }
        
        public bool enableMultiByte {
            get {
                if (HasConfigValue("enableMultiByte")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableMultiByte")));
                }
                return true;
            }
        }
        
        public bool enableCaptcha {
            get {
                if (HasConfigValue("enableCaptcha")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableCaptcha")));
                }
                return false;
            }
        }
        
        public bool showGenerateLicenseFileCheckbox {
            get {
                if (HasConfigValue("showGenerateLicenseFileCheckbox")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "showGenerateLicenseFileCheckbox")));
                }
                return true;
            }
        }
        
        public bool showDeactivationVerificationCode {
            get {
                if (HasConfigValue("showDeactivationVerificationCode")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "showDeactivationVerificationCode")));
                }
                return false;
            }
        }
        
        public bool showComputerIDOnDeactivatePage {
            get {
                if (HasConfigValue("showComputerIDOnDeactivatePage")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "showComputerIDOnDeactivatePage")));
                }
                return true;
            }
        }
        
        public bool useLocalizedCaptions {
            get {
                if (HasConfigValue("useLocalizedCaptions")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useLocalizedCaptions")));
                }
                return true;
            }
        }
        
        public bool useLocalizedCustomPages {
            get {
                if (HasConfigValue("useLocalizedCustomPages")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useLocalizedCustomPages")));
                }
                return false;
            }
        }
        
        public bool enableUpgradeDatabase {
            get {
                if (HasConfigValue("enableUpgradeDatabase")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUpgradeDatabase")));
                }
                return true;
            }
        }
        
        public int queryTimeout {
            get {
                if (HasConfigValue("queryTimeout")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "queryTimeout")));
                }
                return BlobArrayReader.GetInt32(19);
            }
        }
        
        public string sqlSyntax {
            get {
                if (HasConfigValue("sqlSyntax")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "sqlSyntax")));
                }
                return ResourceStrings.GetString(54693);
            }
        }
        
        public bool encryptServerPropertiesPasswordValues {
            get {
                if (HasConfigValue("encryptServerPropertiesPasswordValues")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "encryptServerPropertiesPasswordValues")));
                }
                return true;
            }
        }
        
        public bool writeBOM {
            get {
                if (HasConfigValue("writeBOM")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "writeBOM")));
                }
                return false;
            }
        }
        
        public int webMethodMaximumDelay {
            get {
                if (HasConfigValue("webMethodMaximumDelay")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "webMethodMaximumDelay")));
                }
                return BlobArrayReader.GetInt32(20);
            }
        }
        
        public bool useNewEncryption {
            get {
                if (HasConfigValue("useNewEncryption")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useNewEncryption")));
                }
                return false;
            }
        }
        
        public bool useDurationToSetExpiryDate {
            get {
                if (HasConfigValue("useDurationToSetExpiryDate")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useDurationToSetExpiryDate")));
                }
                return true;
            }
        }

        public int subscriptionGracePeriod {
            get {
                if (HasConfigValue("subscriptionGracePeriod")) {
                    return Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "subscriptionGracePeriod");
                }
                return BlobArrayReader.GetInt32(21);
            }
        }
        
        public bool useDurationToSetExpiryDateWhenActivating {
            get {
                if (HasConfigValue("useDurationToSetExpiryDateWhenActivating")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useDurationToSetExpiryDateWhenActivating")));
                }
                return true;
            }
        }

        public string sqlDateFormat {
            get {
                if (HasConfigValue("sqlDateFormat")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "sqlDateFormat")));
                }
                return ResourceStrings.GetString(63366);
            }
        }
        
        public string sqlDateTimeFormat {
            get {
                if (HasConfigValue("sqlDateTimeFormat")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "sqlDateTimeFormat")));
                }
                return ResourceStrings.GetString(63303);
            }
        }
        
        public bool safeLiteral {
            get {
                if (HasConfigValue("safeLiteral")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "safeLiteral")));
                }
                return true;
            }
        }
        
        public bool releaseLicenseUseAdminEncryptionKey {
            get {
                if (HasConfigValue("releaseLicenseUseAdminEncryptionKey")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "releaseLicenseUseAdminEncryptionKey")));
                }
                return false;
            }
        }

        public bool processUserData {
            get {
                if (HasConfigValue("processUserData")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "processUserData")));
                }
                return false;
            }
        }

        public bool processDateInGetDataSet {
            get {
                if (HasConfigValue("processDateInGetDataSet")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "processDateInGetDataSet")));
                }
                return false;
            }
        }

        public int numberOfTrialLicensesAllowedPerClient {
            get {
                if (HasConfigValue("numberOfTrialLicensesAllowedPerClient")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "numberOfTrialLicensesAllowedPerClient")));
                }
                return -1;
            }
        }
        
        public int maxActivationsPerSystem {
            get {
                if (HasConfigValue("maxActivationsPerSystem")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "maxActivationsPerSystem")));
                }
                return -1;
            }
        }
        
        public bool maxActivationsEnforcedOnVMsOnly {
            get {
                if (HasConfigValue("maxActivationsEnforcedOnVMsOnly")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "maxActivationsEnforcedOnVMsOnly")));
                }
                return true;
            }
        }
        
        public int maintenancePlanPeriodInDays {
            get {
                if (HasConfigValue("maintenancePlanPeriodInDays")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "maintenancePlanPeriodInDays")));
                }
                return BlobArrayReader.GetInt32(22);
            }
        }

        public int maintenancePlanGracePeriod {
            get {
                if (HasConfigValue("maintenancePlanGracePeriod")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "maintenancePlanGracePeriod")));
                }
                return BlobArrayReader.GetInt32(23);
            }
        }

        public int loggingLevel {
            get {
                if (HasConfigValue("loggingLevel")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "loggingLevel")));
                }
                return BlobArrayReader.GetInt32(7);
            }
        }

        public bool torbeRelCreateContact {
            get {
                if (HasConfigValue("torbeRelCreateContact")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "torbeRelCreateContact")));
                }
                return false;
            }
        }
        
        public bool fixDateFormat {
            get {
                if (HasConfigValue("fixDateFormat")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "fixDateFormat")));
                }
                return true;
            }
        }
        
        public bool enforceMaxTrialsWhenActivating {
            get {
                if (HasConfigValue("enforceMaxTrialsWhenActivating")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enforceMaxTrialsWhenActivating")));
                }
                return false;
            }
        }

        public bool encryptArgs {
            get {
                if (HasConfigValue("encryptArgs")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "encryptArgs")));
                }
                return true;
            }
        }

        public bool enableUpgradeLicense {
            get {
                if (HasConfigValue("enableUpgradeLicense")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUpgradeLicense")));
                }
                return true;
            }
        }

        public bool enableRenewSubscriptionHttp {
            get {
                if (HasConfigValue("enableRenewSubscriptionHttp")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableRenewSubscriptionHttp")));
                }
                return true;
            }
        }

        public bool enableReleaseKeyHttp {
            get {
                if (HasConfigValue("enableReleaseKeyHttp")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableReleaseKeyHttp")));
                }
                return true;
            }
        }

        public bool enableGetLatestVersionHttp {
            get {
                if (HasConfigValue("enableGetLatestVersionHttp")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableGetLatestVersionHttp")));
                }
                return true;
            }
        }
        
        public bool enableCreateActivationKey {
            get {
                if (HasConfigValue("enableCreateActivationKey")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableCreateActivationKey")));
                }
                return true;
            }
        }
        
        public bool enableGetActivationKey {
            get {
                if (HasConfigValue("enableGetActivationKey")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableGetActivationKey")));
                }
                return true;
            }
        }
        
        public string defaultVendor {
            get {
                if (HasConfigValue("defaultVendor")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "defaultVendor")));
                }
                return ResourceStrings.GetString(6204);
            }
        }
        
        public string eCommerceProviderDateFormat {
            get {
                if (HasConfigValue("eCommerceProviderDateFormat")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "eCommerceProviderDateFormat")));
                }
                return ResourceStrings.GetString(6255);
            }
        }
        
        public bool demoLicenseServer {
            get {
                if (HasConfigValue("demoLicenseServer")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "demoLicenseServer")));
                }
                return false;
            }
        }
        
        public int dbMaxRecords {
            get {
                if (HasConfigValue("dbMaxRecords")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "dbMaxRecords")));
                }
                return 0;
            }
        }
        
        public string dbEngine {
            get {
                if (HasConfigValue("dbEngine")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "dbEngine")));
                }
                return ResourceStrings.GetString(6543);
            }
        }
        
        public string dateFormat {
            get {
                if (HasConfigValue("dateFormat")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "dateFormat")));
                }
                return ResourceStrings.GetString(6592);
            }
        }
        
        public string customMessage_Res_LicenseKeyReleased {
            get {
                if (HasConfigValue("customMessage_Res_LicenseKeyReleased")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "customMessage_Res_LicenseKeyReleased")));
                }
                return "";
            }
        }
        
        public string customMessage_Res_LicenseKeyAlreadyActivated4 {
            get {
                if (HasConfigValue("customMessage_Res_LicenseKeyAlreadyActivated4")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "customMessage_Res_LicenseKeyAlreadyActivated4")));
                }
                return "";
            }
        }
        
        public string customMessage_Res_AllKeysActivated {
            get {
                if (HasConfigValue("customMessage_Res_AllKeysActivated")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "customMessage_Res_AllKeysActivated")));
                }
                return "";
            }
        }
        
        public bool clearDurationWhenSettingExpiryDate {
            get {
                if (HasConfigValue("clearDurationWhenSettingExpiryDate")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "clearDurationWhenSettingExpiryDate")));
                }
                return true;
            }
        }
        
        public bool azureService {
            get {
                if (HasConfigValue("azureService")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "azureService")));
                }
                return false;
            }
        }
        
        public bool authenticationRequired {
            get {
                if (HasConfigValue("authenticationRequired")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "authenticationRequired")));
                }
                return false;
            }
        }
        
        public bool allowMultipleProductVersionsOnSameSystem {
            get {
                if (HasConfigValue("allowMultipleProductVersionsOnSameSystem")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "allowMultipleProductVersionsOnSameSystem")));
                }
                return false;
            }
        }
        
        public bool affiliatesPortalCompatibility {
            get {
                if (HasConfigValue("affiliatesPortalCompatibility")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "affiliatesPortalCompatibility")));
                }
                return false;
            }
        }
        
        public string adminEncryptionKey {
            get {
                if (HasConfigValue("adminEncryptionKey")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "adminEncryptionKey")));
                }
                return ResourceStrings.GetString(7332);
            }
        }
        
        public bool useProxy {
            get {
                if (HasConfigValue("useProxy")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useProxy")));
                }
                return false;
            }
        }
        
        public string proxyDomain {
            get {
                if (HasConfigValue("proxyDomain")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "proxyDomain")));
                }
                return string.Empty;
            }
        }
        
        public string proxyHost {
            get {
                if (HasConfigValue("proxyHost")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "proxyHost")));
                }
                return string.Empty;
            }
        }
        
        public string proxyPort {
            get {
                if (HasConfigValue("proxyPort")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "proxyPort")));
                }
                return ResourceStrings.GetString(7715);
            }
        }
        
        public string proxyPwd {
            get {
                if (HasConfigValue("proxyPwd")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "proxyPwd")));
                }
                return string.Empty;
            }
        }
        
        public string proxyUser {
            get {
                if (HasConfigValue("proxyUser")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "proxyUser")));
                }
                return string.Empty;
            }
        }
        
        public bool useProxyHost {
            get {
                if (HasConfigValue("useProxyHost")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useProxyHost")));
                }
                return false;
            }
        }
        
        public string sqlDateValueFormat {
            get {
                if (HasConfigValue("sqlDateValueFormat")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "sqlDateValueFormat")));
                }
                return ResourceStrings.GetString(8042);
            }
        }
        
        public string sqlDateFieldFormat {
            get {
                if (HasConfigValue("sqlDateFieldFormat")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "sqlDateFieldFormat")));
                }
                return ResourceStrings.GetString(8016);
            }
        }
        
        public bool enableViewServerProperties {
            get {
                if (HasConfigValue("enableViewServerProperties")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableViewServerProperties")));
                }
                return true;
            }
        }
        
        public bool enableUploadVendors {
            get {
                if (HasConfigValue("enableUploadVendors")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUploadVendors")));
                }
                return true;
            }
        }
        
        public bool enableUploadUserAccounts {
            get {
                if (HasConfigValue("enableUploadUserAccounts")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUploadUserAccounts")));
                }
                return true;
            }
        }
        
        public bool enableUploadServerProperties {
            get {
                if (HasConfigValue("enableUploadServerProperties")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUploadServerProperties")));
                }
                return true;
            }
        }
        
        public bool enableUploadProducts {
            get {
                if (HasConfigValue("enableUploadProducts")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUploadProducts")));
                }
                return true;
            }
        }
        
        public bool enableUploadECommerceProviders {
            get {
                if (HasConfigValue("enableUploadECommerceProviders")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUploadECommerceProviders")));
                }
                return true;
            }
        }
        
        public bool enableUploadAffiliates {
            get {
                if (HasConfigValue("enableUploadAffiliates")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUploadAffiliates")));
                }
                return true;
            }
        }
        
        public bool enableRegisterLicense {
            get {
                if (HasConfigValue("enableRegisterLicense")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableRegisterLicense")));
                }
                return true;
            }
        }
        
        public bool enableUploadEmailTemplates {
            get {
                if (HasConfigValue("enableUploadEmailTemplates")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableUploadEmailTemplates")));
                }
                return true;
            }
        }
        
        public bool enableProductOverwrite {
            get {
                if (HasConfigValue("enableProductOverwrite")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableProductOverwrite")));
                }
                return true;
            }
        }
        
        public string demoLicenseServer_ServerProperties_Filter {
            get {
                if (HasConfigValue("demoLicenseServer_ServerProperties_Filter")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "demoLicenseServer_ServerProperties_Filter")));
                }
                return ResourceStrings.GetString(2797);
            }
        }
        
        public bool dashboardInfoUseAdminEncryptionKey {
            get {
                if (HasConfigValue("dashboardInfoUseAdminEncryptionKey")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "dashboardInfoUseAdminEncryptionKey")));
                }
                return true;
            }
        }
        
        public string webServiceUrl {
            get {
                if (HasConfigValue("webServiceUrl")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "webServiceUrl")));
                }
                return string.Empty;
            }
        }
        
        public string computerID {
            get {
                if (HasConfigValue("computerID")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "computerID")));
                }
                return string.Empty;
            }
        }
        
        public bool defaultMaintenancePlanValue {
            get {
                if (HasConfigValue("defaultMaintenancePlanValue")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "defaultMaintenancePlanValue")));
                }
                return false;
            }
        }
        
        public bool enforceMaintenancePlan {
            get {
                if (HasConfigValue("enforceMaintenancePlan")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enforceMaintenancePlan")));
                }
                return false;
            }
        }
        
        public bool defaultGenericLicenseValue {
            get {
                if (HasConfigValue("defaultGenericLicenseValue")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "defaultGenericLicenseValue")));
                }
                return false;
            }
        }
        
        public bool enforceGenericLicense {
            get {
                if (HasConfigValue("enforceGenericLicense")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enforceGenericLicense")));
                }
                return false;
            }
        }
        
        public int defaultExpiryDuration {
            get {
                if (HasConfigValue("defaultExpiryDuration")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "defaultExpiryDuration")));
                }
                return 0;
            }
        }
        
        public bool enforceExpiryDuration {
            get {
                if (HasConfigValue("enforceExpiryDuration")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enforceExpiryDuration")));
                }
                return false;
            }
        }
        
        public bool updateExistingCustomer {
            get {
                if (HasConfigValue("updateExistingCustomer")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "updateExistingCustomer")));
                }
                return false;
            }
        }
        
        public bool skipEmailsWithNoAffiliate {
            get {
                if (HasConfigValue("skipEmailsWithNoAffiliate")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "skipEmailsWithNoAffiliate")));
                }
                return false;
            }
        }

        public bool enableGenericLicenses {
            get {
                if (HasConfigValue("enableGenericLicenses")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableGenericLicenses")));
                }
                return false;
            }
        }
        
        public bool setClientCulture {
            get {
                if (HasConfigValue("setClientCulture")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "setClientCulture")));
                }
                return false;
            }
        }
        
        public bool setClientTimezone {
            get {
                if (HasConfigValue("setClientTimezone")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "setClientTimezone")));
                }
                return false;
            }
        }

        public string gridCookieVersion {
            get {
                if (HasConfigValue("gridCookieVersion")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "gridCookieVersion")));
                }
                return string.Empty;
            }
        }
        
        public string defaultQuery {
            get {
                if (HasConfigValue("defaultQuery")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "defaultQuery")));
                }
                return string.Empty;
            }
        }

        public bool useProfileQuery {
            get {
                if (HasConfigValue("useProfileQuery")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useProfileQuery")));
                }
                return true;
            }
        }

        public string customerRequiredFields {
            get {
                if (HasConfigValue("customerRequiredFields")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "customerRequiredFields")));
                }
                return string.Empty;
            }
        }

        public bool requireAuthentication {
            get {
                if (HasConfigValue("requireAuthentication")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "requireAuthentication")));
                }
                return true;
            }
        }
        
        public string registrationCustomResponse {
            get {
                if (HasConfigValue("registrationCustomResponse")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "registrationCustomResponse")));
                }
                return string.Empty;
            }
        }

        public bool jsonResponse {
            get {
                if (HasConfigValue("jsonResponse")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "jsonResponse")));
                }
                return false;
            }
        }

        public string logo {
            get {
                if (HasConfigValue("logo")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "logo")));
                }
                return string.Empty;
            }
        }
        
        public string title {
            get {
                if (HasConfigValue("title")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "title")));
                }
                return string.Empty;
            }
        }

        public bool enableCustomerLogin {
            get {
                if (HasConfigValue("enableCustomerLogin")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "enableCustomerLogin")));
                }
                return false;
            }
        }

        public string defaultLicenseFile {
            get {
                if (HasConfigValue("defaultLicenseFile")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "defaultLicenseFile")));
                }
                return string.Empty;
            }
        }

        public bool detectLanguage {
            get {
                if (HasConfigValue("detectLanguage")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "detectLanguage")));
                }
                return false;
            }
        }
        
        public bool allowGenericEmailProviders {
            get {
                if (HasConfigValue("allowGenericEmailProviders")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "allowGenericEmailProviders")));
                }
                return true;
            }
        }

        public string disposableEmailDetectorUrl {
            get {
                if (HasConfigValue("disposableEmailDetectorUrl")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "disposableEmailDetectorUrl")));
                }
                return string.Empty;
            }
        }

        public int maxRegistrationsPerUser {
            get {
                if (HasConfigValue("maxRegistrationsPerUser")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "maxRegistrationsPerUser")));
                }
                return BlobArrayReader.GetInt32(1);
            }
        }
        
        public int maxTrialDuration {
            get {
                if (HasConfigValue("maxTrialDuration")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "maxTrialDuration")));
                }
                return BlobArrayReader.GetInt32(23);
            }
        }

        public bool preventMultipleRegistrationsPerDomain {
            get {
                if (HasConfigValue("preventMultipleRegistrationsPerDomain")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "preventMultipleRegistrationsPerDomain")));
                }
                return false;
            }
        }
        
        public bool preventRegistrationsIfCustomer {
            get {
                if (HasConfigValue("preventRegistrationsIfCustomer")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "preventRegistrationsIfCustomer")));
                }
                return true;
            }
        }
        
        public bool preventMultipleRegistrationsPerProduct {
            get {
                if (HasConfigValue("preventMultipleRegistrationsPerProduct")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "preventMultipleRegistrationsPerProduct")));
                }
                return true;
            }
        }
        
        public bool preventMultipleRegistrationsPerMajorVersion {
            get {
                if (HasConfigValue("preventMultipleRegistrationsPerMajorVersion")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "preventMultipleRegistrationsPerMajorVersion")));
                }
                return true;
            }
        }
        
        public string qlmConnectionString {
            get {
                if (HasConfigValue("qlmConnectionString")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "qlmConnectionString")));
                }
                if (HasConfigValue(ResourceStrings.GetString(10173))) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, ResourceStrings.GetString(10173))));
                }
                return ResourceStrings.GetString(10143);
            }
        }
        
        public bool preventMultipleRegistrationsPerMinorVersion {
            get {
                if (HasConfigValue("preventMultipleRegistrationsPerMinorVersion")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "preventMultipleRegistrationsPerMinorVersion")));
                }
                return false;
            }
        }
        
        public global::System.Collections.Specialized.StringCollection registrationArgs {
            get {
                if (HasConfigValue("registrationArgs")) {
                    string[] values = Microsoft.Extensions.Configuration.ConfigurationBinder.Get<string[]>(_config.GetSection("registrationArgs"));
                    global::System.Collections.Specialized.StringCollection collection = new global::System.Collections.Specialized.StringCollection();
                    if ((values != null)) {
                        collection.AddRange(values);
                    }
                    return collection;
                }
                global::System.Collections.Specialized.StringCollection result = new global::System.Collections.Specialized.StringCollection();
                result.Add(ResourceStrings.GetString(21030));
                return result;
            }
        }
        
        public bool setOrganizationFromEmail {
            get {
                if (HasConfigValue("setOrganizationFromEmail")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "setOrganizationFromEmail")));
                }
                return true;
            }
        }
        
        public string thirdPartyJsonTag {
            get {
                if (HasConfigValue("thirdPartyJsonTag")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "thirdPartyJsonTag")));
                }
                return ResourceStrings.GetString(21798);
            }
        }
        
        public global::System.Collections.Specialized.StringCollection thirdPartyRegistrationFields {
            get {
                if (HasConfigValue("thirdPartyRegistrationFields")) {
                    string[] values = Microsoft.Extensions.Configuration.ConfigurationBinder.Get<string[]>(_config.GetSection("thirdPartyRegistrationFields"));
                    global::System.Collections.Specialized.StringCollection collection = new global::System.Collections.Specialized.StringCollection();
                    if ((values != null)) {
                        collection.AddRange(values);
                    }
                    return collection;
                }
                global::System.Collections.Specialized.StringCollection result = new global::System.Collections.Specialized.StringCollection();
                result.Add(ResourceStrings.GetString(19666));
                result.Add(ResourceStrings.GetString(19494));
                result.Add(ResourceStrings.GetString(20378));
                result.Add(ResourceStrings.GetString(20467));
                result.Add(ResourceStrings.GetString(16476));
                result.Add(ResourceStrings.GetString(16718));
                return result;
            }
        }
        
        public global::System.Collections.Specialized.StringCollection trackReferrerCollection {
            get {
                if (HasConfigValue("trackReferrerCollection")) {
                    string[] values = Microsoft.Extensions.Configuration.ConfigurationBinder.Get<string[]>(_config.GetSection("trackReferrerCollection"));
                    global::System.Collections.Specialized.StringCollection collection = new global::System.Collections.Specialized.StringCollection();
                    if ((values != null)) {
                        collection.AddRange(values);
                    }
                    return collection;
                }
                global::System.Collections.Specialized.StringCollection result = new global::System.Collections.Specialized.StringCollection();
                result.Add(ResourceStrings.GetString(16994));
                result.Add(ResourceStrings.GetString(31477));
                result.Add(ResourceStrings.GetString(28813));
                result.Add(ResourceStrings.GetString(28911));
                result.Add(ResourceStrings.GetString(28873));
                return result;
            }
        }
        
        public bool useThirdPartyRegistrationFields {
            get {
                if (HasConfigValue("useThirdPartyRegistrationFields")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "useThirdPartyRegistrationFields")));
                }
                return false;
            }
        }
        
        public string thirdPartyPayloadType {
            get {
                if (HasConfigValue("thirdPartyPayloadType")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "thirdPartyPayloadType")));
                }
                return ResourceStrings.GetString(29104);
            }
        }
        
        public string defaultProductPropertiesFile {
            get {
                if (HasConfigValue("defaultProductPropertiesFile")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "defaultProductPropertiesFile")));
                }
                return string.Empty;
            }
        }
        
        public string ConnectionStrings {
            get {
                if (HasConfigValue("ConnectionStrings")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "ConnectionStrings")));
                }
                if (HasConfigValue("qlmConnectionString")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "qlmConnectionString")));
                }
                return ResourceStrings.GetString(29864);
            }
        }
        
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>OrderID</string>\r\n  <string>ReceiptID</string>\r\n</ArrayOfString>")]
        public global::System.Collections.Specialized.StringCollection activationByFieldAllowedFields {
            get {
                if (HasConfigValue("activationByFieldAllowedFields")) {
                    string[] values = Microsoft.Extensions.Configuration.ConfigurationBinder.Get<string[]>(_config.GetSection("activationByFieldAllowedFields"));
                    global::System.Collections.Specialized.StringCollection collection = new global::System.Collections.Specialized.StringCollection();
                    if ((values != null)) {
                        collection.AddRange(values);
                    }
                    return collection;
                }
                global::System.Collections.Specialized.StringCollection result = new global::System.Collections.Specialized.StringCollection();
                result.Add(ResourceStrings.GetString(29815));
                return result;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection sharedFields {
            get {
                if (HasConfigValue("sharedFields")) {
                    string[] values = Microsoft.Extensions.Configuration.ConfigurationBinder.Get<string[]>(_config.GetSection("sharedFields"));
                    global::System.Collections.Specialized.StringCollection collection = new global::System.Collections.Specialized.StringCollection();
                    if ((values != null)) {
                        collection.AddRange(values);
                    }
                    return collection;
                }
                global::System.Collections.Specialized.StringCollection result = new global::System.Collections.Specialized.StringCollection();
                result.Add(ResourceStrings.GetString(30311));
                result.Add(ResourceStrings.GetString(30602));
                result.Add(ResourceStrings.GetString(30610));
                result.Add(ResourceStrings.GetString(30616));
                result.Add(ResourceStrings.GetString(30693));
                result.Add(ResourceStrings.GetString(30712));
                result.Add(ResourceStrings.GetString(30529));
                result.Add(ResourceStrings.GetString(30540));
                result.Add(ResourceStrings.GetString(27645));
                result.Add(ResourceStrings.GetString(27601));
                result.Add(ResourceStrings.GetString(27519));
                result.Add(ResourceStrings.GetString(27467));
                result.Add(ResourceStrings.GetString(27469));
                result.Add(ResourceStrings.GetString(27473));
                result.Add(ResourceStrings.GetString(27816));
                result.Add(ResourceStrings.GetString(27837));
                result.Add(ResourceStrings.GetString(27780));
                result.Add(ResourceStrings.GetString(27788));
                result.Add(ResourceStrings.GetString(27657));
                result.Add(ResourceStrings.GetString(28050));
                result.Add(ResourceStrings.GetString(28258));
                result.Add(ResourceStrings.GetString(28265));
                result.Add(ResourceStrings.GetString(28282));
                result.Add(ResourceStrings.GetString(28224));
                result.Add(ResourceStrings.GetString(28242));
                result.Add(ResourceStrings.GetString(28254));
                result.Add(ResourceStrings.GetString(28580));
                result.Add(ResourceStrings.GetString(25429));
                result.Add(ResourceStrings.GetString(25781));
                result.Add(ResourceStrings.GetString(25821));
                result.Add(ResourceStrings.GetString(25604));
                return result;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string invalidXmlCharactersRegExPattern {
            get {
                return "";
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool showPasswordInLogs {
            get {
                if (HasConfigValue("showPasswordInLogs")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "showPasswordInLogs")));
                }
                return false;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool testSuiteMode {
            get {
                if (HasConfigValue("testSuiteMode")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "testSuiteMode")));
                }
                return false;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public int securityProtocol {
            get {
                if (HasConfigValue("securityProtocol")) {
                    return ((int)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<int>(_config, "securityProtocol")));
                }
                return BlobArrayReader.GetInt32(24);
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2.0")]
        public string updateLicenseHttpVersion {
            get {
                if (HasConfigValue("updateLicenseHttpVersion")) {
                    return ((string)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<string>(_config, "updateLicenseHttpVersion")));
                }
                return ResourceStrings.GetString(114067);
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool getLicensesHttpRequiresStrictAuthentication {
            get {
                if (HasConfigValue("getLicensesHttpRequiresStrictAuthentication")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "getLicensesHttpRequiresStrictAuthentication")));
                }
                return true;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public bool getActivationLogHttpRequiresStrictAuthentication {
            get {
                if (HasConfigValue("getActivationLogHttpRequiresStrictAuthentication")) {
                    return ((bool)(Microsoft.Extensions.Configuration.ConfigurationBinder.GetValue<bool>(_config, "getActivationLogHttpRequiresStrictAuthentication")));
                }
                return true;
            }
        }
    }
}
