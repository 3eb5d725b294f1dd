/*
 * Exposes the web service's configuration as typed read-only properties on one shared Settings
 * instance, each backed by a key in a Microsoft.Extensions.Configuration tree and paired with a
 * built-in fallback. Startup code assigns the static _config. From then on, every getter asks
 * SectionExists about its key. When the key is present, the getter reads and converts it with
 * GetValue or binds it to a string array; otherwise it returns a literal default. Nothing is
 * cached, so each read goes back to whatever tree _config holds at that moment, and every property
 * yields its fallback while _config is null.
 */
using System.Collections.Specialized;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Configuration;
using Microsoft.Extensions.Configuration;

namespace QlmWebService.Properties {
    
    
    public class Settings {
        /// <summary>
        /// Configuration root shared by every getter. It is null until startup code assigns it, and
        /// while it is null each property returns its fallback. Because it is a public static
        /// field, replacing it at run time changes what all later reads return, for every caller of
        /// Settings.Default at once.
        /// </summary>
        public static Microsoft.Extensions.Configuration.IConfiguration _config = null;

        /// <summary>
        /// The single instance handed out through Default. It carries no instance state, so its
        /// getters depend only on the static _config.
        /// </summary>
        private static Settings defaultInstance = new Settings();

        /// <summary>
        /// Reports whether a colon-separated key such as AppSettings:queryTimeout is present. The
        /// double negation reduces to Exists on the section, which holds when the section has a
        /// value or any child entries, so both scalar keys and array keys pass. It returns false
        /// when _config is null, which is what sends every getter to its literal default before
        /// configuration is loaded. The configuration library matches keys without regard to case.
        /// </summary>
        private static bool SectionExists(string sectionName)
        {
            if(_config!=null && (!Microsoft.Extensions.Configuration.ConfigurationExtensions.Exists(_config.GetSection(sectionName)))==false)
                return true;
            return false;
        } 

        /// <summary>
        /// Callers reach every setting through this instance, for example
        /// Settings.Default.queryTimeout, which runs that getter's lookup afresh on each access.
        /// </summary>
        public static Settings Default => defaultInstance;

        /// <summary>
        /// Reads AppSettings:CommunicationEncryptionKey and, when the key is absent or _config is
        /// unset, returns the braced literal below, so callers always get a non-null string when
        /// the key is missing. DebuggerNonUserCode only changes how the debugger steps through the
        /// getter, not the value it returns.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        public string communicationEncryptionKey {
            get {

                if (SectionExists("AppSettings:CommunicationEncryptionKey"))
                    return _config.GetValue<string>("AppSettings:CommunicationEncryptionKey");
                if (SectionExists("AppSettings:CommunicationEncryptionKey"))
                    return _config.GetValue<string>("AppSettings:CommunicationEncryptionKey");
                
                
                return "{COMMUNICATION-ENCRYPTION-KEY}";
            }
        }
        
        /// <summary>
        /// Reads AppSettings:DataEncryptionKey and returns an empty string when the key is absent.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        public string dataEncryptionKey {
            get {

                if (SectionExists("AppSettings:DataEncryptionKey"))
                    return _config.GetValue<string>("AppSettings:DataEncryptionKey");
                if (SectionExists("AppSettings:DataEncryptionKey"))
                    return _config.GetValue<string>("AppSettings:DataEncryptionKey");
                
                
                return "";
            }
        }

        /// <summary>
        /// Binds AppSettings:genericEmailProviders, stored as an array whose children are :0, :1
        /// and so on, into a fresh StringCollection on each read. Callers may change the returned
        /// collection without touching configuration. When the key is absent the result is null
        /// rather than an empty collection, so callers must test for null before iterating.
        /// </summary>
        public System.Collections.Specialized.StringCollection genericEmailProviders {
            get {

                if (SectionExists("AppSettings:genericEmailProviders"))
                {
                    // Get<string[]> can yield null when the section holds nothing bindable. The
                    // null test below then leaves the collection empty, because
                    // StringCollection.AddRange throws on a null array.
                    var ar = _config.GetSection("AppSettings:genericEmailProviders").Get<string[]>();
                    System.Collections.Specialized.StringCollection col = new System.Collections.Specialized.StringCollection();
                    if (ar != null)
                        col.AddRange(ar);
                    return col;
                }

                return null;
            }
        }
        
        /// <summary>
        /// Uses the same binding as genericEmailProviders for AppSettings:bannedEmailProviders: a
        /// new collection in configuration order per read when the key exists, and null when it
        /// does not. A two-element array, for example, gives a two-item collection.
        /// </summary>
        public System.Collections.Specialized.StringCollection bannedEmailProviders {
            get {

                if (SectionExists("AppSettings:bannedEmailProviders"))
                {
                    var ar = _config.GetSection("AppSettings:bannedEmailProviders").Get<string[]>();
                    System.Collections.Specialized.StringCollection col = new System.Collections.Specialized.StringCollection();
                    if (ar != null)
                        col.AddRange(ar);
                    return col;
                }
         
                return null;
            }
        }

        /// <summary>
        /// Returns the schema name from AppSettings:defaultDbSchema, or dbo when absent. A key that
        /// is present but holds only child entries passes SectionExists, yet GetValue&lt;string&gt;
        /// then returns null instead of dbo.
        /// </summary>
        public string defaultDbSchema {
            get {
                if (SectionExists("AppSettings:defaultDbSchema"))
                    return _config.GetValue<string>("AppSettings:defaultDbSchema");
                

                
                return "dbo";
            }
        }

        /// <summary>
        /// Kept as text and never parsed here. Its fallback 5.0.00 is the same literal qlmVersion
        /// uses, but the two read separate keys, so setting one leaves the other at its own value.
        /// </summary>
        public string defaultQlmVersion {
            get {
                if (SectionExists("AppSettings:defaultQlmVersion"))
                    return _config.GetValue<string>("AppSettings:defaultQlmVersion");
                

                
                return "5.0.00";
            }
        }
        
        /// <summary>
        /// Template identifier passed through as configured; without the key the dotted name
        /// Customer.EmailLicenses is returned.
        /// </summary>
        public string emailLicenseKeysDefaultEmailTemplate {
            get {
                if (SectionExists("AppSettings:emailLicenseKeysDefaultEmailTemplate"))
                    return _config.GetValue<string>("AppSettings:emailLicenseKeysDefaultEmailTemplate");
                

                
                return "Customer.EmailLicenses";
            }
        }
        
        /// <summary>
        /// Reads its own key, AppSettings:qlmVersion, and shares only the literal fallback with
        /// defaultQlmVersion.
        /// </summary>
        public string qlmVersion {
            get {
                if (SectionExists("AppSettings:qlmVersion"))
                    return _config.GetValue<string>("AppSettings:qlmVersion");
                

                
                return "5.0.00";
            }
        }
        
        /// <summary>
        /// Message text from AppSettings:offlineActivationSuccessMessage; an empty string when the
        /// key is absent.
        /// </summary>
        public string offlineActivationSuccessMessage {
            get {
                if (SectionExists("AppSettings:offlineActivationSuccessMessage"))
                    return _config.GetValue<string>("AppSettings:offlineActivationSuccessMessage");
                

                
                return "";
            }
        }
        
        /// <summary>
        /// The fallback is a bare file name with no directory part, so any path resolution happens
        /// in the callers.
        /// </summary>
        public string licenseFileName {
            get {
                if (SectionExists("AppSettings:licenseFileName"))
                    return _config.GetValue<string>("AppSettings:licenseFileName");
                

                
                return "LicenseFile.xml";
            }
        }
        
        /// <summary>
        /// Same pattern as licenseFileName, with ProductProperties.xml as the bare-name fallback.
        /// </summary>
        public string productPropertiesFilename {
            get {
                if (SectionExists("AppSettings:productPropertiesFilename"))
                    return _config.GetValue<string>("AppSettings:productPropertiesFilename");
                

                
                return "ProductProperties.xml";
            }
        }
        
        /// <summary>
        /// Boolean keys go through GetValue&lt;bool&gt;, which accepts text such as true or False.
        /// Text that cannot be converted makes GetValue throw instead of falling back to true.
        /// </summary>
        public bool enableMultiByte {
            get {
                if (SectionExists("AppSettings:enableMultiByte"))
                    return _config.GetValue<bool>("AppSettings:enableMultiByte");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Returns false unless AppSettings:enableCaptcha is configured as true.
        /// </summary>
        public bool enableCaptcha {
            get {
                if (SectionExists("AppSettings:enableCaptcha"))
                    return _config.GetValue<bool>("AppSettings:enableCaptcha");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool showGenerateLicenseFileCheckbox {
            get {
                if (SectionExists("AppSettings:showGenerateLicenseFileCheckbox"))
                    return _config.GetValue<bool>("AppSettings:showGenerateLicenseFileCheckbox");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool showDeactivationVerificationCode {
            get {
                if (SectionExists("AppSettings:showDeactivationVerificationCode"))
                    return _config.GetValue<bool>("AppSettings:showDeactivationVerificationCode");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to true, the opposite default from showDeactivationVerificationCode above.
        /// </summary>
        public bool showComputerIDOnDeactivatePage {
            get {
                if (SectionExists("AppSettings:showComputerIDOnDeactivatePage"))
                    return _config.GetValue<bool>("AppSettings:showComputerIDOnDeactivatePage");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to true, while useLocalizedCustomPages below defaults to false; the two keys
        /// are independent.
        /// </summary>
        public bool useLocalizedCaptions {
            get {
                if (SectionExists("AppSettings:useLocalizedCaptions"))
                    return _config.GetValue<bool>("AppSettings:useLocalizedCaptions");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool useLocalizedCustomPages {
            get {
                if (SectionExists("AppSettings:useLocalizedCustomPages"))
                    return _config.GetValue<bool>("AppSettings:useLocalizedCustomPages");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool enableUpgradeDatabase {
            get {
                if (SectionExists("AppSettings:enableUpgradeDatabase"))
                    return _config.GetValue<bool>("AppSettings:enableUpgradeDatabase");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Integer read through GetValue&lt;int&gt;. With {"AppSettings":{"queryTimeout":120}} the
        /// getter returns 120, with the key absent it returns 3600, and non-numeric text makes
        /// GetValue throw. The unit is not fixed here.
        /// </summary>
        public int queryTimeout {
            get {
                if (SectionExists("AppSettings:queryTimeout"))
                    return _config.GetValue<int>("AppSettings:queryTimeout");
                
                
                return 3600;
            }
        }
        
        /// <summary>
        /// Free text, sql by default; nothing here limits it to a known set of values.
        /// </summary>
        public string sqlSyntax {
            get {
                if (SectionExists("AppSettings:sqlSyntax"))
                    return _config.GetValue<string>("AppSettings:sqlSyntax");
                

                
                return "sql";
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool encryptServerPropertiesPasswordValues {
            get {
                if (SectionExists("AppSettings:encryptServerPropertiesPasswordValues"))
                    return _config.GetValue<bool>("AppSettings:encryptServerPropertiesPasswordValues");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool writeBOM {
            get {
                if (SectionExists("AppSettings:writeBOM"))
                    return _config.GetValue<bool>("AppSettings:writeBOM");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Integer read the same way as queryTimeout, with 600 when the key is absent.
        /// </summary>
        public int webMethodMaximumDelay {
            get {
                if (SectionExists("AppSettings:webMethodMaximumDelay"))
                    return _config.GetValue<int>("AppSettings:webMethodMaximumDelay");
                
                
                return 600;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool useNewEncryption {
            get {
                if (SectionExists("AppSettings:useNewEncryption"))
                    return _config.GetValue<bool>("AppSettings:useNewEncryption");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to true. The separate key useDurationToSetExpiryDateWhenActivating below also
        /// defaults to true and is read independently.
        /// </summary>
        public bool useDurationToSetExpiryDate {
            get {
                if (SectionExists("AppSettings:useDurationToSetExpiryDate"))
                    return _config.GetValue<bool>("AppSettings:useDurationToSetExpiryDate");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Integer with a fallback of 60. It is distinct from maintenancePlanGracePeriod, which
        /// reads its own key and falls back to 30.
        /// </summary>
        public int subscriptionGracePeriod {
            get {
                if (SectionExists("AppSettings:subscriptionGracePeriod"))
                    return _config.GetValue<int>("AppSettings:subscriptionGracePeriod");
                
                
                return 60;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool useDurationToSetExpiryDateWhenActivating {
            get {
                if (SectionExists("AppSettings:useDurationToSetExpiryDateWhenActivating"))
                    return _config.GetValue<bool>("AppSettings:useDurationToSetExpiryDateWhenActivating");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// A .NET custom format string. The default puts the day before the month and uses the
        /// 24-hour HH, whereas sqlDateTimeFormat below starts with the four-digit year; the two
        /// keys are read independently.
        /// </summary>
        public string sqlDateFormat {
            get {
                if (SectionExists("AppSettings:sqlDateFormat"))
                    return _config.GetValue<string>("AppSettings:sqlDateFormat");
                

                
                return "dd/MM/yyyy HH:mm:ss";
            }
        }
        
        /// <summary>
        /// Year-first format with a 24-hour time part; eCommerceProviderDateFormat uses the same
        /// literal as its fallback.
        /// </summary>
        public string sqlDateTimeFormat {
            get {
                if (SectionExists("AppSettings:sqlDateTimeFormat"))
                    return _config.GetValue<string>("AppSettings:sqlDateTimeFormat");
                

                
                return "yyyy-MM-dd HH:mm:ss";
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool safeLiteral {
            get {
                if (SectionExists("AppSettings:safeLiteral"))
                    return _config.GetValue<bool>("AppSettings:safeLiteral");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to false, while dashboardInfoUseAdminEncryptionKey further down defaults to
        /// true.
        /// </summary>
        public bool releaseLicenseUseAdminEncryptionKey {
            get {
                if (SectionExists("AppSettings:releaseLicenseUseAdminEncryptionKey"))
                    return _config.GetValue<bool>("AppSettings:releaseLicenseUseAdminEncryptionKey");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool processUserData {
            get {
                if (SectionExists("AppSettings:processUserData"))
                    return _config.GetValue<bool>("AppSettings:processUserData");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool processDateInGetDataSet {
            get {
                if (SectionExists("AppSettings:processDateInGetDataSet"))
                    return _config.GetValue<bool>("AppSettings:processDateInGetDataSet");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Returns -1 when the key is absent, a value below any real count. How a negative number
        /// is treated is left to the callers.
        /// </summary>
        public int numberOfTrialLicensesAllowedPerClient {
            get {
                if (SectionExists("AppSettings:numberOfTrialLicensesAllowedPerClient"))
                    return _config.GetValue<int>("AppSettings:numberOfTrialLicensesAllowedPerClient");

                return -1;
            }
        }
        
        /// <summary>
        /// Like numberOfTrialLicensesAllowedPerClient, this returns -1 when the key is absent.
        /// </summary>
        public int maxActivationsPerSystem {
            get {
                if (SectionExists("AppSettings:maxActivationsPerSystem"))
                    return _config.GetValue<int>("AppSettings:maxActivationsPerSystem");
                
                
                return -1;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool maxActivationsEnforcedOnVMsOnly {
            get {
                if (SectionExists("AppSettings:maxActivationsEnforcedOnVMsOnly"))
                    return _config.GetValue<bool>("AppSettings:maxActivationsEnforcedOnVMsOnly");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Integer number of days, 365 when not configured.
        /// </summary>
        public int maintenancePlanPeriodInDays {
            get {
                if (SectionExists("AppSettings:maintenancePlanPeriodInDays"))
                    return _config.GetValue<int>("AppSettings:maintenancePlanPeriodInDays");
                
                
                return 365;
            }
        }
        
        /// <summary>
        /// Integer with a fallback of 30, separate from subscriptionGracePeriod.
        /// </summary>
        public int maintenancePlanGracePeriod {
            get {
                if (SectionExists("AppSettings:maintenancePlanGracePeriod"))
                    return _config.GetValue<int>("AppSettings:maintenancePlanGracePeriod");
                
                
                return 30;
            }
        }
        
        /// <summary>
        /// Integer level, 3 when the key is absent; no range check is applied to a configured
        /// value.
        /// </summary>
        public int loggingLevel {
            get {
                if (SectionExists("AppSettings:loggingLevel"))
                    return _config.GetValue<int>("AppSettings:loggingLevel");
                
                
                return 3;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool torbeRelCreateContact {
            get {
                if (SectionExists("AppSettings:torbeRelCreateContact"))
                    return _config.GetValue<bool>("AppSettings:torbeRelCreateContact");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool fixDateFormat {
            get {
                if (SectionExists("AppSettings:fixDateFormat"))
                    return _config.GetValue<bool>("AppSettings:fixDateFormat");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool enforceMaxTrialsWhenActivating {
            get {
                if (SectionExists("AppSettings:enforceMaxTrialsWhenActivating"))
                    return _config.GetValue<bool>("AppSettings:enforceMaxTrialsWhenActivating");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool encryptArgs {
            get {
                if (SectionExists("AppSettings:encryptArgs"))
                    return _config.GetValue<bool>("AppSettings:encryptArgs");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// The four HTTP-related enable flags from here down all default to true when their keys
        /// are absent.
        /// </summary>
        public bool enableUpgradeLicense {
            get {
                if (SectionExists("AppSettings:enableUpgradeLicense"))
                    return _config.GetValue<bool>("AppSettings:enableUpgradeLicense");
                

                
                return true;
            }
        }
        
        public bool enableRenewSubscriptionHttp {
            get {
                if (SectionExists("AppSettings:enableRenewSubscriptionHttp"))
                    return _config.GetValue<bool>("AppSettings:enableRenewSubscriptionHttp");
                

                
                return true;
            }
        }
        
        public bool enableReleaseKeyHttp {
            get {
                if (SectionExists("AppSettings:enableReleaseKeyHttp"))
                    return _config.GetValue<bool>("AppSettings:enableReleaseKeyHttp");
                

                
                return true;
            }
        }
        
        public bool enableGetLatestVersionHttp {
            get {
                if (SectionExists("AppSettings:enableGetLatestVersionHttp"))
                    return _config.GetValue<bool>("AppSettings:enableGetLatestVersionHttp");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to true, as does enableGetActivationKey below.
        /// </summary>
        public bool enableCreateActivationKey {
            get {
                if (SectionExists("AppSettings:enableCreateActivationKey"))
                    return _config.GetValue<bool>("AppSettings:enableCreateActivationKey");
                

                
                return true;
            }
        }
        
        public bool enableGetActivationKey {
            get {
                if (SectionExists("AppSettings:enableGetActivationKey"))
                    return _config.GetValue<bool>("AppSettings:enableGetActivationKey");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Vendor identifier text; when the key is absent, a fixed lowercase identifier is
        /// returned.
        /// </summary>
        public string defaultVendor {
            get {
                if (SectionExists("AppSettings:defaultVendor"))
                    return _config.GetValue<string>("AppSettings:defaultVendor");
                

                
                return "regnow";
            }
        }
        
        /// <summary>
        /// Format string whose default matches sqlDateTimeFormat, but it is read from its own key.
        /// </summary>
        public string eCommerceProviderDateFormat {
            get {
                if (SectionExists("AppSettings:eCommerceProviderDateFormat"))
                    return _config.GetValue<string>("AppSettings:eCommerceProviderDateFormat");
                

                
                return "yyyy-MM-dd HH:mm:ss";
            }
        }
        
        /// <summary>
        /// Defaults to false. When true is configured, demoLicenseServer_ServerProperties_Filter
        /// holds the related filter text.
        /// </summary>
        public bool demoLicenseServer {
            get {
                if (SectionExists("AppSettings:demoLicenseServer"))
                    return _config.GetValue<bool>("AppSettings:demoLicenseServer");
                
                if (SectionExists("AppSettings:demoLicenseServer"))
                    return _config.GetValue<bool>("AppSettings:demoLicenseServer");
                
                
                
                return false;
            }
        }
        
        /// <summary>
        /// Integer with 0 when the key is absent.
        /// </summary>
        public int dbMaxRecords {
            get {
                if (SectionExists("AppSettings:dbMaxRecords"))
                    return _config.GetValue<int>("AppSettings:dbMaxRecords");

                return 0;
            }
        }
        
        /// <summary>
        /// Engine name text, sqlclient by default; note that the default connection strings below
        /// name an OLE DB provider.
        /// </summary>
        public string dbEngine {
            get {
                if (SectionExists("AppSettings:dbEngine"))
                    return _config.GetValue<string>("AppSettings:dbEngine");
                

                
                return "sqlclient";
            }
        }
        
        /// <summary>
        /// Date-only pattern with no time part, the same literal as the sqlDateValueFormat
        /// fallback.
        /// </summary>
        public string dateFormat {
            get {
                if (SectionExists("AppSettings:dateFormat"))
                    return _config.GetValue<string>("AppSettings:dateFormat");
                

                
                return "yyyy-MM-dd";
            }
        }
        
        /// <summary>
        /// Each customMessage_Res_ property returns its configured text, or an empty string when
        /// its key is absent.
        /// </summary>
        public string customMessage_Res_LicenseKeyReleased {
            get {
                if (SectionExists("AppSettings:customMessage_Res_LicenseKeyReleased"))
                    return _config.GetValue<string>("AppSettings:customMessage_Res_LicenseKeyReleased");
                

                
                return "";
            }
        }
        
        public string customMessage_Res_LicenseKeyAlreadyActivated4 {
            get {
                if (SectionExists("AppSettings:customMessage_Res_LicenseKeyAlreadyActivated4"))
                    return _config.GetValue<string>("AppSettings:customMessage_Res_LicenseKeyAlreadyActivated4");
                

                
                return "";
            }
        }
        
        public string customMessage_Res_AllKeysActivated {
            get {
                if (SectionExists("AppSettings:customMessage_Res_AllKeysActivated"))
                    return _config.GetValue<string>("AppSettings:customMessage_Res_AllKeysActivated");
                

                
                return "";
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool clearDurationWhenSettingExpiryDate {
            get {
                if (SectionExists("AppSettings:clearDurationWhenSettingExpiryDate"))
                    return _config.GetValue<bool>("AppSettings:clearDurationWhenSettingExpiryDate");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool azureService {
            get {
                if (SectionExists("AppSettings:azureService"))
                    return _config.GetValue<bool>("AppSettings:azureService");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Reads AppSettings:authenticationRequired, which defaults to false. It is a different key
        /// from requireAuthentication further down, which defaults to true.
        /// </summary>
        public bool authenticationRequired {
            get {
                if (SectionExists("AppSettings:authenticationRequired"))
                    return _config.GetValue<bool>("AppSettings:authenticationRequired");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool allowMultipleProductVersionsOnSameSystem {
            get {
                if (SectionExists("AppSettings:allowMultipleProductVersionsOnSameSystem"))
                    return _config.GetValue<bool>("AppSettings:allowMultipleProductVersionsOnSameSystem");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool affiliatesPortalCompatibility {
            get {
                if (SectionExists("AppSettings:affiliatesPortalCompatibility"))
                    return _config.GetValue<bool>("AppSettings:affiliatesPortalCompatibility");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Reads AppSettings:AdminEncryptionKey; when the key is absent, the braced literal below
        /// is returned.
        /// </summary>
        public string adminEncryptionKey {
            get {
                if (SectionExists("AppSettings:AdminEncryptionKey"))
                    return _config.GetValue<string>("AppSettings:AdminEncryptionKey");
                
                if (SectionExists("AppSettings:AdminEncryptionKey"))
                    return _config.GetValue<string>("AppSettings:AdminEncryptionKey");
                
                
                
                return "{ADMIN-ENCRYPTION-KEY}";
            }
        }
        
        /// <summary>
        /// Defaults to false; useProxyHost is a separate key that also defaults to false.
        /// </summary>
        public bool useProxy {
            get {
                if (SectionExists("AppSettings:useProxy"))
                    return _config.GetValue<bool>("AppSettings:useProxy");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Each proxy text setting returns an empty string when its key is absent.
        /// </summary>
        public string proxyDomain {
            get {
                if (SectionExists("AppSettings:proxyDomain"))
                    return _config.GetValue<string>("AppSettings:proxyDomain");
                

                
                return string.Empty;
            }
        }
        
        public string proxyHost {
            get {
                if (SectionExists("AppSettings:proxyHost"))
                    return _config.GetValue<string>("AppSettings:proxyHost");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Kept as a string, so the fallback comes back as the text "0" and callers must parse it;
        /// a non-numeric configured value passes through unchanged.
        /// </summary>
        public string proxyPort {
            get {
                if (SectionExists("AppSettings:proxyPort"))
                    return _config.GetValue<string>("AppSettings:proxyPort");
                

                
                return "0";
            }
        }
        
        public string proxyPwd {
            get {
                if (SectionExists("AppSettings:proxyPwd"))
                    return _config.GetValue<string>("AppSettings:proxyPwd");
                

                
                return string.Empty;
            }
        }
        
        public string proxyUser {
            get {
                if (SectionExists("AppSettings:proxyUser"))
                    return _config.GetValue<string>("AppSettings:proxyUser");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool useProxyHost {
            get {
                if (SectionExists("AppSettings:useProxyHost"))
                    return _config.GetValue<bool>("AppSettings:useProxyHost");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Date-only value pattern, yyyy-MM-dd by default.
        /// </summary>
        public string sqlDateValueFormat {
            get {
                if (SectionExists("AppSettings:sqlDateValueFormat"))
                    return _config.GetValue<string>("AppSettings:sqlDateValueFormat");
                

                
                return "yyyy-MM-dd";
            }
        }
        
        /// <summary>
        /// A composite format with a {0} slot rather than a .NET date pattern. Passed to
        /// string.Format with a column name such as OrderDate, the default yields Format(OrderDate,
        /// "YYYY-MM-DD"). The escaped quotes keep the inner pattern quoted in the result.
        /// </summary>
        public string sqlDateFieldFormat {
            get {
                if (SectionExists("AppSettings:sqlDateFieldFormat"))
                    return _config.GetValue<string>("AppSettings:sqlDateFieldFormat");
                

                
                return "Format({0}, \"YYYY-MM-DD\")";
            }
        }
        
        /// <summary>
        /// This and the following upload and overwrite flags default to true when their keys are
        /// absent.
        /// </summary>
        public bool enableViewServerProperties {
            get {
                if (SectionExists("AppSettings:enableViewServerProperties"))
                    return _config.GetValue<bool>("AppSettings:enableViewServerProperties");
                

                
                return true;
            }
        }
        
        public bool enableUploadVendors {
            get {
                if (SectionExists("AppSettings:enableUploadVendors"))
                    return _config.GetValue<bool>("AppSettings:enableUploadVendors");
                

                
                return true;
            }
        }
        
        public bool enableUploadUserAccounts {
            get {
                if (SectionExists("AppSettings:enableUploadUserAccounts"))
                    return _config.GetValue<bool>("AppSettings:enableUploadUserAccounts");
                

                
                return true;
            }
        }
        
        public bool enableUploadServerProperties {
            get {
                if (SectionExists("AppSettings:enableUploadServerProperties"))
                    return _config.GetValue<bool>("AppSettings:enableUploadServerProperties");
                

                
                return true;
            }
        }
        
        public bool enableUploadProducts {
            get {
                if (SectionExists("AppSettings:enableUploadProducts"))
                    return _config.GetValue<bool>("AppSettings:enableUploadProducts");
                

                
                return true;
            }
        }
        
        public bool enableUploadECommerceProviders {
            get {
                if (SectionExists("AppSettings:enableUploadECommerceProviders"))
                    return _config.GetValue<bool>("AppSettings:enableUploadECommerceProviders");
                

                
                return true;
            }
        }
        
        public bool enableUploadAffiliates {
            get {
                if (SectionExists("AppSettings:enableUploadAffiliates"))
                    return _config.GetValue<bool>("AppSettings:enableUploadAffiliates");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool enableRegisterLicense {
            get {
                if (SectionExists("AppSettings:enableRegisterLicense"))
                    return _config.GetValue<bool>("AppSettings:enableRegisterLicense");
                

                
                return true;
            }
        }
        
        public bool enableUploadEmailTemplates {
            get {
                if (SectionExists("AppSettings:enableUploadEmailTemplates"))
                    return _config.GetValue<bool>("AppSettings:enableUploadEmailTemplates");
                

                
                return true;
            }
        }
        
        public bool enableProductOverwrite {
            get {
                if (SectionExists("AppSettings:enableProductOverwrite"))
                    return _config.GetValue<bool>("AppSettings:enableProductOverwrite");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Row-filter expression text. The default keeps only rows whose PropertyCategory is
        /// neither smtp nor authentication, by joining two &lt;&gt; tests with And. The
        /// backslash-escaped single quotes are plain quotes in the resulting string.
        /// </summary>
        public string demoLicenseServer_ServerProperties_Filter {
            get {
                if (SectionExists("AppSettings:demoLicenseServer_ServerProperties_Filter"))
                    return _config.GetValue<string>("AppSettings:demoLicenseServer_ServerProperties_Filter");
                

                
                return "(PropertyCategory <> \'smtp\') And (PropertyCategory <> \'authentication\')";
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool dashboardInfoUseAdminEncryptionKey {
            get {
                if (SectionExists("AppSettings:dashboardInfoUseAdminEncryptionKey"))
                    return _config.GetValue<bool>("AppSettings:dashboardInfoUseAdminEncryptionKey");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Empty string when not configured, so callers cannot rely on a usable address without the
        /// key.
        /// </summary>
        public string webServiceUrl {
            get {
                if (SectionExists("AppSettings:webServiceUrl"))
                    return _config.GetValue<string>("AppSettings:webServiceUrl");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// reCAPTCHA's verify service, where the pages check a captcha answer (a run points it at this machine).
        /// </summary>
        public string recaptchaVerifyUrl {
            get {
                if (SectionExists("AppSettings:recaptchaVerifyUrl"))
                    return _config.GetValue<string>("AppSettings:recaptchaVerifyUrl");
                // A configured AppSettings:recaptchaVerifyUrl replaces this fallback address
                // entirely.
                return "https://www.google.com/recaptcha/api/siteverify";
            }
        }

        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public string computerID {
            get {
                if (SectionExists("AppSettings:computerID"))
                    return _config.GetValue<string>("AppSettings:computerID");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Defaults to false; enforceMaintenancePlan below is a separate key that also defaults to
        /// false.
        /// </summary>
        public bool defaultMaintenancePlanValue {
            get {
                if (SectionExists("AppSettings:defaultMaintenancePlanValue"))
                    return _config.GetValue<bool>("AppSettings:defaultMaintenancePlanValue");
                

                
                return false;
            }
        }
        
        public bool enforceMaintenancePlan {
            get {
                if (SectionExists("AppSettings:enforceMaintenancePlan"))
                    return _config.GetValue<bool>("AppSettings:enforceMaintenancePlan");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false, as do enforceGenericLicense and enableGenericLicenses, each read from
        /// its own key.
        /// </summary>
        public bool defaultGenericLicenseValue {
            get {
                if (SectionExists("AppSettings:defaultGenericLicenseValue"))
                    return _config.GetValue<bool>("AppSettings:defaultGenericLicenseValue");
                

                
                return false;
            }
        }
        
        public bool enforceGenericLicense {
            get {
                if (SectionExists("AppSettings:enforceGenericLicense"))
                    return _config.GetValue<bool>("AppSettings:enforceGenericLicense");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Integer with 0 when the key is absent; enforceExpiryDuration is read separately and
        /// defaults to false.
        /// </summary>
        public int defaultExpiryDuration {
            get {
                if (SectionExists("AppSettings:defaultExpiryDuration"))
                    return _config.GetValue<int>("AppSettings:defaultExpiryDuration");

                return 0;
            }
        }
        
        public bool enforceExpiryDuration {
            get {
                if (SectionExists("AppSettings:enforceExpiryDuration"))
                    return _config.GetValue<bool>("AppSettings:enforceExpiryDuration");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool updateExistingCustomer {
            get {
                if (SectionExists("AppSettings:updateExistingCustomer"))
                    return _config.GetValue<bool>("AppSettings:updateExistingCustomer");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool skipEmailsWithNoAffiliate {
            get {
                if (SectionExists("AppSettings:skipEmailsWithNoAffiliate"))
                    return _config.GetValue<bool>("AppSettings:skipEmailsWithNoAffiliate");
                

                
                return false;
            }
        }
        
        public bool enableGenericLicenses {
            get {
                if (SectionExists("AppSettings:enableGenericLicenses"))
                    return _config.GetValue<bool>("AppSettings:enableGenericLicenses");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false, as does setClientTimezone below.
        /// </summary>
        public bool setClientCulture {
            get {
                if (SectionExists("AppSettings:setClientCulture"))
                    return _config.GetValue<bool>("AppSettings:setClientCulture");
                

                
                return false;
            }
        }
        
        public bool setClientTimezone {
            get {
                if (SectionExists("AppSettings:setClientTimezone"))
                    return _config.GetValue<bool>("AppSettings:setClientTimezone");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public string gridCookieVersion {
            get {
                if (SectionExists("AppSettings:gridCookieVersion"))
                    return _config.GetValue<string>("AppSettings:gridCookieVersion");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Query text, empty when the key is absent. useProfileQuery below is a separate flag that
        /// defaults to true.
        /// </summary>
        public string defaultQuery {
            get {
                if (SectionExists("AppSettings:defaultQuery"))
                    return _config.GetValue<string>("AppSettings:defaultQuery");
                

                
                return string.Empty;
            }
        }
        
        public bool useProfileQuery {
            get {
                if (SectionExists("AppSettings:useProfileQuery"))
                    return _config.GetValue<bool>("AppSettings:useProfileQuery");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Returned as a single string; any splitting into field names is left to the callers.
        /// </summary>
        public string customerRequiredFields {
            get {
                if (SectionExists("AppSettings:customerRequiredFields"))
                    return _config.GetValue<string>("AppSettings:customerRequiredFields");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Reads AppSettings:requireAuthentication, which defaults to true. It is unrelated in this
        /// class to authenticationRequired, which defaults to false.
        /// </summary>
        public bool requireAuthentication {
            get {
                if (SectionExists("AppSettings:requireAuthentication"))
                    return _config.GetValue<bool>("AppSettings:requireAuthentication");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public string registrationCustomResponse {
            get {
                if (SectionExists("AppSettings:registrationCustomResponse"))
                    return _config.GetValue<string>("AppSettings:registrationCustomResponse");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool jsonResponse {
            get {
                if (SectionExists("AppSettings:jsonResponse"))
                    return _config.GetValue<bool>("AppSettings:jsonResponse");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Empty string when the key is absent, as for title below.
        /// </summary>
        public string logo {
            get {
                if (SectionExists("AppSettings:logo"))
                    return _config.GetValue<string>("AppSettings:logo");
                

                
                return string.Empty;
            }
        }
        
        public string title {
            get {
                if (SectionExists("AppSettings:title"))
                    return _config.GetValue<string>("AppSettings:title");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        public bool enableCustomerLogin {
            get {
                if (SectionExists("AppSettings:enableCustomerLogin"))
                    return _config.GetValue<bool>("AppSettings:enableCustomerLogin");
                

                
                return false;
            }
        }
        
        public string defaultLicenseFile {
            get {
                if (SectionExists("AppSettings:defaultLicenseFile"))
                    return _config.GetValue<string>("AppSettings:defaultLicenseFile");
                

                
                return string.Empty;
            }
        }
        
        public bool detectLanguage {
            get {
                if (SectionExists("AppSettings:detectLanguage"))
                    return _config.GetValue<bool>("AppSettings:detectLanguage");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        public bool allowGenericEmailProviders {
            get {
                if (SectionExists("AppSettings:allowGenericEmailProviders"))
                    return _config.GetValue<bool>("AppSettings:allowGenericEmailProviders");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public string disposableEmailDetectorUrl {
            get {
                if (SectionExists("AppSettings:disposableEmailDetectorUrl"))
                    return _config.GetValue<string>("AppSettings:disposableEmailDetectorUrl");
                

                
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Integer with 1 when the key is absent.
        /// </summary>
        public int maxRegistrationsPerUser {
            get {
                if (SectionExists("AppSettings:maxRegistrationsPerUser"))
                    return _config.GetValue<int>("AppSettings:maxRegistrationsPerUser");
                
                
                return 1;
            }
        }
        
        /// <summary>
        /// Integer with 30 when the key is absent.
        /// </summary>
        public int maxTrialDuration {
            get {
                if (SectionExists("AppSettings:maxTrialDuration"))
                    return _config.GetValue<int>("AppSettings:maxTrialDuration");
                
                
                return 30;
            }
        }
        
        /// <summary>
        /// Defaults to false, while the per-customer, per-product and per-major-version checks
        /// below default to true.
        /// </summary>
        public bool preventMultipleRegistrationsPerDomain {
            get {
                if (SectionExists("AppSettings:preventMultipleRegistrationsPerDomain"))
                    return _config.GetValue<bool>("AppSettings:preventMultipleRegistrationsPerDomain");
                

                
                return false;
            }
        }
        
        public bool preventRegistrationsIfCustomer {
            get {
                if (SectionExists("AppSettings:preventRegistrationsIfCustomer"))
                    return _config.GetValue<bool>("AppSettings:preventRegistrationsIfCustomer");
                

                
                return true;
            }
        }
        
        public bool preventMultipleRegistrationsPerProduct {
            get {
                if (SectionExists("AppSettings:preventMultipleRegistrationsPerProduct"))
                    return _config.GetValue<bool>("AppSettings:preventMultipleRegistrationsPerProduct");
                

                
                return true;
            }
        }
        
        public bool preventMultipleRegistrationsPerMajorVersion {
            get {
                if (SectionExists("AppSettings:preventMultipleRegistrationsPerMajorVersion"))
                    return _config.GetValue<bool>("AppSettings:preventMultipleRegistrationsPerMajorVersion");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Looks in the standard ConnectionStrings section first and only then under AppSettings,
        /// so when both exist, ConnectionStrings:DefaultConnection wins. The fallback is an OLE DB
        /// style string naming the MSOLEDBSQL provider and a local server. The ConnectionStrings
        /// property below uses the same lookup order and the same literal.
        /// </summary>
        public string qlmConnectionString {
            get {
                if (SectionExists("ConnectionStrings:DefaultConnection"))
                    return _config.GetValue<string>("ConnectionStrings:DefaultConnection");
                
                if (SectionExists("AppSettings:DefaultConnection"))
                    return _config.GetValue<string>("AppSettings:DefaultConnection");
                

                
                return "Provider=MSOLEDBSQL;Data Source=localhost;Initial Catalog=qlm_db;User Id=qlm_user;Password=YOUR_DB_PASSWORD;TrustServerCertificate=true";
            }
        }
        
        /// <summary>
        /// Defaults to false, unlike the major-version check, which defaults to true.
        /// </summary>
        public bool preventMultipleRegistrationsPerMinorVersion {
            get {
                if (SectionExists("AppSettings:preventMultipleRegistrationsPerMinorVersion"))
                    return _config.GetValue<bool>("AppSettings:preventMultipleRegistrationsPerMinorVersion");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Bound from the AppSettings:registrationArgs array when present. Otherwise a single entry
        /// is returned: an ampersand-separated query string of is_ parameters such as
        /// is_productid=3, is_majorversion=8, is_minorversion=0 and is_expduration=30, plus sender,
        /// subject and product-name fields whose spaces are left unencoded.
        /// </summary>
        public System.Collections.Specialized.StringCollection registrationArgs {
            get {

                if (SectionExists("AppSettings:registrationArgs"))
                {
                    // Array children such as AppSettings:registrationArgs:0 and :1 bind in index
                    // order.
                    var ar = _config.GetSection("AppSettings:registrationArgs").Get<string[]>();
                    System.Collections.Specialized.StringCollection col = new System.Collections.Specialized.StringCollection();

                    if (ar != null)
                        col.AddRange(ar);

                    return col;
                }


                // A new default collection is built on each read, so callers that add to it do not
                // affect later reads.
                System.Collections.Specialized.StringCollection col2 = new System.Collections.Specialized.StringCollection();
                col2.Add("is_productid=3&is_majorversion=8&is_minorversion=0&is_expduration=30&is_emailfrom=sales@vendor.example&is_emailsubject=Your Quick License Manager Trial Information&is_productname=Quick License Manager");
                return col2;
            }
        }
        
        public bool setOrganizationFromEmail {
            get {
                if (SectionExists("AppSettings:setOrganizationFromEmail"))
                    return _config.GetValue<bool>("AppSettings:setOrganizationFromEmail");
                

                
                return true;
            }
        }
        
        /// <summary>
        /// Tag name text, rawRequest when the key is absent.
        /// </summary>
        public string thirdPartyJsonTag {
            get {
                if (SectionExists("AppSettings:thirdPartyJsonTag"))
                    return _config.GetValue<string>("AppSettings:thirdPartyJsonTag");
                

                
                return "rawRequest";
            }
        }
        
        /// <summary>
        /// A configured array replaces the default entirely. Without it, six form-field names of
        /// the form data[merges][NAME] are returned, covering email, first and last name, phone,
        /// company and country.
        /// </summary>
        public System.Collections.Specialized.StringCollection thirdPartyRegistrationFields {
            get {

                if (SectionExists("AppSettings:thirdPartyRegistrationFields"))
                {
                    var ar = _config.GetSection("AppSettings:thirdPartyRegistrationFields").Get<string[]>();
                    System.Collections.Specialized.StringCollection col = new System.Collections.Specialized.StringCollection();
                    if (ar != null)
                        col.AddRange(ar);
                    return col;
                }


                System.Collections.Specialized.StringCollection col2 = new System.Collections.Specialized.StringCollection();
                col2.Add("data[merges][EMAIL]");
                col2.Add("data[merges][FNAME]");
                col2.Add("data[merges][LNAME]");
                col2.Add("data[merges][PHONE]");
                col2.Add("data[merges][COMPANY]");
                col2.Add("data[merges][COUNTRY]");
                return col2;
            }
        }
        
        /// <summary>
        /// Each default entry joins a label and a query parameter name with a double colon; for
        /// example, the first pairs a label with gclid. Five entries are built when the key is
        /// absent, and a configured array replaces all of them.
        /// </summary>
        public System.Collections.Specialized.StringCollection trackReferrerCollection {
            get {
                if (SectionExists("AppSettings:trackReferrerCollection"))
                {
                    var ar = _config.GetSection("AppSettings:trackReferrerCollection").Get<string[]>();
                    System.Collections.Specialized.StringCollection col = new System.Collections.Specialized.StringCollection();
                    if (ar != null)
                        col.AddRange(ar);
                    return col;
                }


                System.Collections.Specialized.StringCollection col2 = new System.Collections.Specialized.StringCollection();
                col2.Add("Google_Ads::gclid");
                col2.Add("Google_Search::srsltid");
                col2.Add("Microsoft_Ads::MSCLKID");
                col2.Add("Reddit_Ads::rdt_cid");
                col2.Add("Linkedin_Ads::li_fat_id");
                return col2;
            }
        }
        
        /// <summary>
        /// Defaults to false, so thirdPartyRegistrationFields is returned whether or not this flag
        /// is set.
        /// </summary>
        public bool useThirdPartyRegistrationFields {
            get {
                if (SectionExists("AppSettings:useThirdPartyRegistrationFields"))
                    return _config.GetValue<bool>("AppSettings:useThirdPartyRegistrationFields");

                return false;
            }
        }
        
        /// <summary>
        /// Payload type text, POST when the key is absent.
        /// </summary>
        public string thirdPartyPayloadType {
            get {
                if (SectionExists("AppSettings:thirdPartyPayloadType"))
                    return _config.GetValue<string>("AppSettings:thirdPartyPayloadType");

                
                return "POST";
            }
        }
        
        /// <summary>
        /// Empty string when the key is absent.
        /// </summary>
        public string defaultProductPropertiesFile {
            get {
                if (SectionExists("AppSettings:defaultProductPropertiesFile"))
                    return _config.GetValue<string>("AppSettings:defaultProductPropertiesFile");
                

                
                return string.Empty;
            }
        }
 

        /// <summary>
        /// Uses the same lookup as qlmConnectionString: the standard section first, then
        /// AppSettings:DefaultConnection, then an identical literal. For any configuration, the two
        /// properties return the same text.
        /// </summary>
        public string ConnectionStrings {
            get {
                if (SectionExists("ConnectionStrings:DefaultConnection"))
                    return _config.GetValue<string>("ConnectionStrings:DefaultConnection");
                
                if (SectionExists("AppSettings:DefaultConnection"))
                    return _config.GetValue<string>("AppSettings:DefaultConnection");
                
                
                return 
                    "Provider=MSOLEDBSQL;Data Source=localhost;Initial Catalog=qlm_db;User Id=qlm_user;Password=YOUR_DB_PASSWORD;TrustServerCertificate=true";


            }
        }

        /// <summary>
        /// The attributes in this class are metadata only; Settings has no base class here, so the
        /// getter alone decides the value. When AppSettings:activationByFieldAllowedFields is
        /// absent, the result is a one-item collection holding orderID.
        /// </summary>
        [global::System.Configuration.DefaultSettingValueAttribute(@"<?xml version=""1.0"" encoding=""utf-16""?>
<ArrayOfString xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
  <string>OrderID</string>
  <string>ReceiptID</string>
</ArrayOfString>")]

        public System.Collections.Specialized.StringCollection activationByFieldAllowedFields {
            get {
                // Created before the check so that both branches fill and return the same fresh
                // collection.
                System.Collections.Specialized.StringCollection col = new System.Collections.Specialized.StringCollection();
                if (SectionExists("AppSettings:activationByFieldAllowedFields"))
                {
                    var ar = _config.GetSection("AppSettings:activationByFieldAllowedFields").Get<string[]>();
                    if (ar != null)
                        col.AddRange(ar);
                    return col;
                }

                col.Add("orderID");
                return col;
            }
        }
        
        /// <summary>
        /// Bound from the AppSettings:sharedFields array when present, and a configured list
        /// replaces the default rather than adding to it. Otherwise it returns 31 names: license
        /// columns from LicenseID through LegacyKey, followed by customer contact columns from
        /// FullName through City.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        public System.Collections.Specialized.StringCollection sharedFields {
            get {
                System.Collections.Specialized.StringCollection col = new System.Collections.Specialized.StringCollection();
                if (SectionExists("AppSettings:sharedFields"))
                {
                    var ar = _config.GetSection("AppSettings:sharedFields").Get<string[]>();
                    if (ar != null)
                        col.AddRange(ar);
                    return col;
                }
                col.Add("LicenseID");
                col.Add("ActivationKey");
                col.Add("ProductName");
                col.Add("MajorVersion");
                col.Add("MinorVersion");
                col.Add("OrderID");
                col.Add("ReceiptID");
                col.Add("AffiliateID");
                col.Add("NumLicenses");
                col.Add("AvailableLicenses");
                col.Add("FloatingSeats");
                col.Add("Disabled");
                col.Add("UserData1");
                col.Add("OrderDate");
                col.Add("MaintenanceRenewalDate");
                col.Add("SubscriptionExpiryDate");
                col.Add("SubscriptionDuration");
                col.Add("LicenseModel");
                col.Add("LegacyKey");
                col.Add("FullName");
                col.Add("Email");
                col.Add("Phone");
                col.Add("Fax");
                col.Add("Mobile");
                col.Add("Company");
                col.Add("Address1");
                col.Add("Address2");
                col.Add("State");
                col.Add("Country");
                col.Add("Zip");
                col.Add("City");
                return col;
            }
        }
        
        /// <summary>
        /// Returns an empty string on every read. Unlike the other properties it never consults
        /// _config, so an AppSettings entry with this name does not change the result.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("")]

        public string invalidXmlCharactersRegExPattern {
            get {
                
                
                return "";
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("")]

        public bool showPasswordInLogs {
            get {
                if (SectionExists("AppSettings:showPasswordInLogs"))
                    return _config.GetValue<bool>("AppSettings:showPasswordInLogs");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Defaults to false when the key is absent.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("")]

        public bool testSuiteMode {
            get {
                if (SectionExists("AppSettings:testSuiteMode"))
                    return _config.GetValue<bool>("AppSettings:testSuiteMode");
                

                
                return false;
            }
        }
        
        /// <summary>
        /// Integer read from AppSettings:securityProtocol, 3072 when absent. It is returned as a
        /// plain int; no conversion to any enum happens here.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("")]

        public int securityProtocol {
            get {
                if (SectionExists("AppSettings:securityProtocol"))
                    return _config.GetValue<int>("AppSettings:securityProtocol");
                
                
                return 3072;
            }
        }
        
        /// <summary>
        /// Version kept as text. The getter's fallback "2.0" matches the attribute's text, but only
        /// the getter's literal is returned.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("2.0")]

        public string updateLicenseHttpVersion {
            get {
                if (SectionExists("AppSettings:updateLicenseHttpVersion"))
                    return _config.GetValue<string>("AppSettings:updateLicenseHttpVersion");
                

                
                return "2.0";
            }
        }
        
        /// <summary>
        /// Defaults to true when the key is absent.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("")]

        public bool getLicensesHttpRequiresStrictAuthentication {
            get {
                if (SectionExists("AppSettings:getLicensesHttpRequiresStrictAuthentication"))
                    return _config.GetValue<bool>("AppSettings:getLicensesHttpRequiresStrictAuthentication");

                return true;
            }
        }
        
        /// <summary>
        /// Reads AppSettings:getActivationLogHttpHttpRequiresStrictAuthentication, with Http
        /// appearing twice in the key, and returns true when that key is absent.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("")]

        public bool getActivationLogHttpRequiresStrictAuthentication {
            get {
                if (SectionExists("AppSettings:getActivationLogHttpHttpRequiresStrictAuthentication"))
                    return _config.GetValue<bool>("AppSettings:getActivationLogHttpHttpRequiresStrictAuthentication");
   
                return true;
            }
        }
    }
}
