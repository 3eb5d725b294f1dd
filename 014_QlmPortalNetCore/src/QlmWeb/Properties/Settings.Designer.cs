namespace QlmWeb.Properties {
    
    
    /// <summary>
    /// Settings class that delegates to QlmJsonSettingsManager
    /// </summary>
    public sealed class Settings {
        private static Settings defaultInstance = new Settings();
        
        /// <summary>
        /// Gets the default instance of the Settings class.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        private QlmUtils.QlmWebJsonSettings W =>
            QlmUtils.QlmJsonSettingsManager.Instance.Settings.QlmWeb;
        
        public static Settings Synchronized(global::System.Configuration.SettingsBase settings) {
            return defaultInstance;
        }
        
        public static Settings Synchronized(Settings settings) {
            return defaultInstance;
        }
        
        public static explicit operator global::System.Configuration.SettingsBase(Settings s) {
            return null;
        }

        public static explicit operator global::System.Configuration.ApplicationSettingsBase(Settings s) {
            return null;
        }
        
        public void Upgrade() {
        }
        
        public string lastField {
            get {
                return W.LastField;
            }
            set {
                W.LastField = value;
            }
        }
        
        public string lastOperator {
            get {
                return W.LastOperator;
            }
            set {
                W.LastOperator = value;
            }
        }
        
        public string productsXmlFile {
            get {
                return W.ProductsXmlFile;
            }
            set {
                W.ProductsXmlFile = value;
            }
        }
        
        public string queriesXmlFile {
            get {
                return W.QueriesXmlFile;
            }
            set {
                W.QueriesXmlFile = value;
            }
        }
        
        public System.DateTime lastSynchronizationDate {
            get {
                return W.LastSynchronizationDate ?? System.DateTime.MinValue;
            }
            set {
                W.LastSynchronizationDate = value;
            }
        }
        
        public string sqlDateFieldFormat {
            get {
                return W.SqlDateFieldFormat;
            }
            set {
                W.SqlDateFieldFormat = value;
            }
        }
        
        public string sqlDateValueFormat {
            get {
                return W.SqlDateValueFormat;
            }
            set {
                W.SqlDateValueFormat = value;
            }
        }
        
        public string sqlDateTimeFormat {
            get {
                return W.SqlDateTimeFormat;
            }
            set {
                W.SqlDateTimeFormat = value;
            }
        }
        
        public bool createLicenseXml {
            get {
                return W.CreateLicenseXml;
            }
            set {
                W.CreateLicenseXml = value;
            }
        }
        
        public string sqlDateQuote {
            get {
                return W.SqlDateQuote;
            }
            set {
                W.SqlDateQuote = value;
            }
        }
        
        public string dbEngine {
            get {
                return W.DbEngine;
            }
            set {
                W.DbEngine = value;
            }
        }
        
        public string sqlCustomDateQuote {
            get {
                return W.SqlCustomDateQuote;
            }
            set {
                W.SqlCustomDateQuote = value;
            }
        }
        
        public string communicationEncryptionKey {
            get {
                return W.CommunicationEncryptionKey;
            }
            set {
                W.CommunicationEncryptionKey = value;
            }
        }
        
        public bool showQueryDetails {
            get {
                return W.ShowQueryDetails;
            }
            set {
                W.ShowQueryDetails = value;
            }
        }
        
        public bool upgradeConfig {
            get {
                return W.UpgradeConfig;
            }
            set {
                W.UpgradeConfig = value;
            }
        }
        
        public bool upgradeDb {
            get {
                return W.UpgradeDb;
            }
            set {
                W.UpgradeDb = value;
            }
        }
        
        public bool enableBeta {
            get {
                return W.EnableBeta;
            }
            set {
                W.EnableBeta = value;
            }
        }
        
        public string lastCustomersField {
            get {
                return W.LastCustomersField;
            }
            set {
                W.LastCustomersField = value;
            }
        }
        
        public bool lastCustomersSearchAll {
            get {
                return W.LastCustomersSearchAll;
            }
            set {
                W.LastCustomersSearchAll = value;
            }
        }
        
        public double maintenancePlanPeriodInDays {
            get {
                return W.MaintenancePlanPeriodInDays;
            }
            set {
                W.MaintenancePlanPeriodInDays = value;
            }
        }
        
        public bool startQLMAgent {
            get {
                return W.StartQLMAgent;
            }
            set {
                W.StartQLMAgent = value;
            }
        }
        
        public string skinSearches {
            get {
                return W.SkinSearches;
            }
            set {
                W.SkinSearches = value;
            }
        }
        
        public bool upgradeUserData {
            get {
                return W.UpgradeUserData;
            }
            set {
                W.UpgradeUserData = value;
            }
        }
        
        public string currentView {
            get {
                return W.CurrentView;
            }
            set {
                W.CurrentView = value;
            }
        }
        
        public string lastCustomersOperator {
            get {
                return W.LastCustomersOperator;
            }
            set {
                W.LastCustomersOperator = value;
            }
        }
        
        public string adminEncryptionKey {
            get {
                return W.AdminEncryptionKey;
            }
            set {
                W.AdminEncryptionKey = value;
            }
        }
        
        public string currentViewType {
            get {
                return W.CurrentViewType;
            }
            set {
                W.CurrentViewType = value;
            }
        }
        
        public int recentOrders {
            get {
                return W.RecentOrders;
            }
            set {
                W.RecentOrders = value;
            }
        }
        
        public int upcomingMaintenanceRenewals {
            get {
                return W.UpcomingMaintenanceRenewals;
            }
            set {
                W.UpcomingMaintenanceRenewals = value;
            }
        }
        
        public string currentQuery {
            get {
                return W.CurrentQuery;
            }
            set {
                W.CurrentQuery = value;
            }
        }
        
        public string issueLicenseDefaultProduct {
            get {
                return W.IssueLicenseDefaultProduct;
            }
            set {
                W.IssueLicenseDefaultProduct = value;
            }
        }
        
        public bool issueLicenseDefaultGeneric {
            get {
                return W.IssueLicenseDefaultGeneric;
            }
            set {
                W.IssueLicenseDefaultGeneric = value;
            }
        }
        
        public bool issueLicenseDefaultMaintenancePlan {
            get {
                return W.IssueLicenseDefaultMaintenancePlan;
            }
            set {
                W.IssueLicenseDefaultMaintenancePlan = value;
            }
        }
        
        public string issueLicenseDefaultFeatures {
            get {
                return W.IssueLicenseDefaultFeatures;
            }
            set {
                W.IssueLicenseDefaultFeatures = value;
            }
        }
        
        public int issueLicenseDefaultActivations {
            get {
                return W.IssueLicenseDefaultActivations;
            }
            set {
                W.IssueLicenseDefaultActivations = value;
            }
        }
        
        public int issueLicenseDefaultNumberOfKeys {
            get {
                return W.IssueLicenseDefaultNumberOfKeys;
            }
            set {
                W.IssueLicenseDefaultNumberOfKeys = value;
            }
        }
        
        public int issueLicenseDefaultFloating {
            get {
                return W.IssueLicenseDefaultFloating;
            }
            set {
                W.IssueLicenseDefaultFloating = value;
            }
        }
        
        public string issueLicenseDefaultAffiliate {
            get {
                return W.IssueLicenseDefaultAffiliate;
            }
            set {
                W.IssueLicenseDefaultAffiliate = value;
            }
        }
        
        public string issueLicenseDefaultDuration {
            get {
                return W.IssueLicenseDefaultDuration;
            }
            set {
                W.IssueLicenseDefaultDuration = value;
            }
        }
        
        public System.DateTime issueLicenseDefaultExpiryDate {
            get {
                return W.IssueLicenseDefaultExpiryDate ?? System.DateTime.MinValue;
            }
            set {
                W.IssueLicenseDefaultExpiryDate = value;
            }
        }
        
        public string issueLicenseDefaultUserData {
            get {
                return W.IssueLicenseDefaultUserData;
            }
            set {
                W.IssueLicenseDefaultUserData = value;
            }
        }
        
        public string issueLicenseDefaultComment {
            get {
                return W.IssueLicenseDefaultComment;
            }
            set {
                W.IssueLicenseDefaultComment = value;
            }
        }
        
        public string issueLicenseDefaultEmail {
            get {
                return W.IssueLicenseDefaultEmail;
            }
            set {
                W.IssueLicenseDefaultEmail = value;
            }
        }
        
        public bool issueLicenseDefaultEmailCheck {
            get {
                return W.IssueLicenseDefaultEmailCheck;
            }
            set {
                W.IssueLicenseDefaultEmailCheck = value;
            }
        }
        
        public bool skipLicenseValidationForHostedServers {
            get {
                return W.SkipLicenseValidationForHostedServers;
            }
            set {
                W.SkipLicenseValidationForHostedServers = value;
            }
        }
        
        public string issueLicenseDefaultLicenseModel {
            get {
                return W.IssueLicenseDefaultLicenseModel;
            }
            set {
                W.IssueLicenseDefaultLicenseModel = value;
            }
        }
        
        public string issueLicenseDefaultCustomProperties {
            get {
                return W.IssueLicenseDefaultCustomProperties;
            }
            set {
                W.IssueLicenseDefaultCustomProperties = value;
            }
        }
        
        public string issueLicenseDefaultOrganization {
            get {
                return W.IssueLicenseDefaultOrganization;
            }
            set {
                W.IssueLicenseDefaultOrganization = value;
            }
        }
        
        public string issueLicenseDefaultEngine {
            get {
                return W.IssueLicenseDefaultEngine;
            }
            set {
                W.IssueLicenseDefaultEngine = value;
            }
        }
        
        public int issueLicenseDefaultSettingsTemplateID {
            get {
                return W.IssueLicenseDefaultSettingsTemplateID;
            }
            set {
                W.IssueLicenseDefaultSettingsTemplateID = value;
            }
        }
        
        public string smtpUserName {
            get {
                return W.SmtpUserName;
            }
            set {
                W.SmtpUserName = value;
            }
        }
        
        public string smtpUserEmail {
            get {
                return W.SmtpUserEmail;
            }
            set {
                W.SmtpUserEmail = value;
            }
        }
        
        public string smtpServer {
            get {
                return W.SmtpServer;
            }
            set {
                W.SmtpServer = value;
            }
        }
        
        public int smtpPort {
            get {
                return W.SmtpPort;
            }
            set {
                W.SmtpPort = value;
            }
        }
        
        public string smtpLogonUser {
            get {
                return W.SmtpLogonUser;
            }
            set {
                W.SmtpLogonUser = value;
            }
        }
        
        public string smtpLogonPassword {
            get {
                return W.SmtpLogonPassword;
            }
            set {
                W.SmtpLogonPassword = value;
            }
        }
        
        public bool smtpRequiresSSL {
            get {
                return W.SmtpRequiresSSL;
            }
            set {
                W.SmtpRequiresSSL = value;
            }
        }
        
        public bool smtpEnabled {
            get {
                return W.SmtpEnabled;
            }
            set {
                W.SmtpEnabled = value;
            }
        }
        
        public bool applySMTPSettingsToServer {
            get {
                return W.ApplySMTPSettingsToServer;
            }
            set {
                W.ApplySMTPSettingsToServer = value;
            }
        }
        
        public bool enableAllBackups {
            get {
                return W.EnableAllBackups;
            }
            set {
                W.EnableAllBackups = value;
            }
        }
        
        public bool enableAllBackupsPreviousState {
            get {
                return W.EnableAllBackupsPreviousState;
            }
            set {
                W.EnableAllBackupsPreviousState = value;
            }
        }
        
        public string backupFolder {
            get {
                return W.BackupFolder;
            }
            set {
                W.BackupFolder = value;
            }
        }
        
        public int backupErrorThreshold {
            get {
                return W.BackupErrorThreshold;
            }
            set {
                W.BackupErrorThreshold = value;
            }
        }
        
        public string backupAdminEmails {
            get {
                return W.BackupAdminEmails;
            }
            set {
                W.BackupAdminEmails = value;
            }
        }
        
        public bool backupSaveCompressed {
            get {
                return W.BackupSaveCompressed;
            }
            set {
                W.BackupSaveCompressed = value;
            }
        }
        
        public bool backupEnableBatchBackup {
            get {
                return W.BackupEnableBatchBackup;
            }
            set {
                W.BackupEnableBatchBackup = value;
            }
        }
        
        public int backupBatchSize {
            get {
                return W.BackupBatchSize;
            }
            set {
                W.BackupBatchSize = value;
            }
        }
        
        public int delayBetweenBackups {
            get {
                return W.DelayBetweenBackups;
            }
            set {
                W.DelayBetweenBackups = value;
            }
        }
        
        public int delayBetweenCompares {
            get {
                return W.DelayBetweenCompares;
            }
            set {
                W.DelayBetweenCompares = value;
            }
        }
        
        // Point and Size settings stored as "X/Y" or "Width/Height" strings
        public System.Drawing.Point EventLogFormLocation {
            get {
                return ParsePoint(W.EventLogFormLocation);
            }
            set {
                W.EventLogFormLocation = $"{value.X}/{value.Y}";
            }
        }
        
        public System.Drawing.Size EventLogFormSize {
            get {
                return ParseSize(W.EventLogFormSize);
            }
            set {
                W.EventLogFormSize = $"{value.Width}/{value.Height}";
            }
        }
        
        public System.Drawing.Point IssueLicenseFormLocation {
            get {
                return ParsePoint(W.IssueLicenseFormLocation);
            }
            set {
                W.IssueLicenseFormLocation = $"{value.X}/{value.Y}";
            }
        }
        
        public System.Drawing.Size IssueLicenseFormSize {
            get {
                return ParseSize(W.IssueLicenseFormSize);
            }
            set {
                W.IssueLicenseFormSize = $"{value.Width}/{value.Height}";
            }
        }
        
        public System.Drawing.Point EditLicenseFormLocation {
            get {
                return ParsePoint(W.EditLicenseFormLocation);
            }
            set {
                W.EditLicenseFormLocation = $"{value.X}/{value.Y}";
            }
        }
        
        public System.Drawing.Size EditLicenseFormSize {
            get {
                return ParseSize(W.EditLicenseFormSize);
            }
            set {
                W.EditLicenseFormSize = $"{value.Width}/{value.Height}";
            }
        }
        
        public System.Drawing.Size OptionsWebServiceFrmClientSize {
            get {
                return ParseSize(W.OptionsWebServiceFrmClientSize);
            }
            set {
                W.OptionsWebServiceFrmClientSize = $"{value.Width}/{value.Height}";
            }
        }
        
        public System.Drawing.Point IllegalComputersLocation {
            get {
                return ParsePoint(W.IllegalComputersLocation);
            }
            set {
                W.IllegalComputersLocation = $"{value.X}/{value.Y}";
            }
        }
        
        public System.Drawing.Size IllegalComputersFormSize {
            get {
                return ParseSize(W.IllegalComputersFormSize);
            }
            set {
                W.IllegalComputersFormSize = $"{value.Width}/{value.Height}";
            }
        }
        
        public System.Drawing.Point ActivationAttemptsLocation {
            get {
                return ParsePoint(W.ActivationAttemptsLocation);
            }
            set {
                W.ActivationAttemptsLocation = $"{value.X}/{value.Y}";
            }
        }
        
        public System.Drawing.Size ActivationAttemptsFormSize {
            get {
                return ParseSize(W.ActivationAttemptsFormSize);
            }
            set {
                W.ActivationAttemptsFormSize = $"{value.Width}/{value.Height}";
            }
        }
        
        public System.Drawing.Size ScheduledTasksFormSize {
            get {
                return ParseSize(W.ScheduledTasksFormSize);
            }
            set {
                W.ScheduledTasksFormSize = $"{value.Width}/{value.Height}";
            }
        }
        
        public System.Drawing.Point ScheduledTasksFormLocation {
            get {
                return ParsePoint(W.ScheduledTasksFormLocation);
            }
            set {
                W.ScheduledTasksFormLocation = $"{value.X}/{value.Y}";
            }
        }
        
        public System.DateTime generateKeyDate {
            get {
                return W.GenerateKeyDate ?? System.DateTime.MinValue;
            }
            set {
                W.GenerateKeyDate = value;
            }
        }
        
        public int generateKeyDuration {
            get {
                return W.GenerateKeyDuration;
            }
            set {
                W.GenerateKeyDuration = value;
            }
        }
        
        public string generateKeyFeatures {
            get {
                return W.GenerateKeyFeatures;
            }
            set {
                W.GenerateKeyFeatures = value;
            }
        }
        
        public char generateKeyLicenseType {
            get {
                return string.IsNullOrEmpty(W.GenerateKeyLicenseType) ? 'P' : W.GenerateKeyLicenseType[0];
            }
            set {
                W.GenerateKeyLicenseType = value.ToString();
            }
        }
        
        public int generateKeyNumKeys {
            get {
                return W.GenerateKeyNumKeys;
            }
            set {
                W.GenerateKeyNumKeys = value;
            }
        }
        
        public string generateKeyProduct {
            get {
                return W.GenerateKeyProduct;
            }
            set {
                W.GenerateKeyProduct = value;
            }
        }
        
        public int generateKeySeats {
            get {
                return W.GenerateKeySeats;
            }
            set {
                W.GenerateKeySeats = value;
            }
        }
        
        public string generateKeyEngine {
            get {
                return W.GenerateKeyEngine;
            }
            set {
                W.GenerateKeyEngine = value;
            }
        }
        
        public string emailTemplatesFolder {
            get {
                return W.EmailTemplatesFolder;
            }
            set {
                W.EmailTemplatesFolder = value;
            }
        }
        
        public string emailDateFormat {
            get {
                return W.EmailDateFormat;
            }
            set {
                W.EmailDateFormat = value;
            }
        }
        
        public string featuresSeparatorInEmails {
            get {
                return W.FeaturesSeparatorInEmails;
            }
            set {
                W.FeaturesSeparatorInEmails = value;
            }
        }
        
        public int delayBetweenBatchEmailSendsInMilliseconds {
            get {
                return W.DelayBetweenBatchEmailSendsInMilliseconds;
            }
            set {
                W.DelayBetweenBatchEmailSendsInMilliseconds = value;
            }
        }
        
        public bool doNotSendEmptyEmails {
            get {
                return W.DoNotSendEmptyEmails;
            }
            set {
                W.DoNotSendEmptyEmails = value;
            }
        }
        
        public string htmlEditor {
            get {
                return W.HtmlEditor;
            }
            set {
                W.HtmlEditor = value;
            }
        }
        
        public bool overwriteLocalEmailTemplate {
            get {
                return W.OverwriteLocalEmailTemplate;
            }
            set {
                W.OverwriteLocalEmailTemplate = value;
            }
        }
        
        public bool showReadOnlyEmailTemplates {
            get {
                return W.ShowReadOnlyEmailTemplates;
            }
            set {
                W.ShowReadOnlyEmailTemplates = value;
            }
        }
        
        public bool mailBccUserGroupOwner {
            get {
                return W.MailBccUserGroupOwner;
            }
            set {
                W.MailBccUserGroupOwner = value;
            }
        }
        
        public bool mailSendOnePerCustomer {
            get {
                return W.MailSendOnePerCustomer;
            }
            set {
                W.MailSendOnePerCustomer = value;
            }
        }
        
        public int emailProvider {
            get {
                return W.EmailProvider;
            }
            set {
                W.EmailProvider = value;
            }
        }
        
        public string emailFrmGeometry {
            get {
                return W.EmailFrmGeometry;
            }
            set {
                W.EmailFrmGeometry = value;
            }
        }
        
        public string defaultLicenseModelWithExpiry {
            get {
                return W.DefaultLicenseModelWithExpiry;
            }
            set {
                W.DefaultLicenseModelWithExpiry = value;
            }
        }
        
        public string defaultLicenseFileName {
            get {
                return W.DefaultLicenseFileName;
            }
            set {
                W.DefaultLicenseFileName = value;
            }
        }
        
        public string defaultProductPropertiesFileName {
            get {
                return W.DefaultProductPropertiesFileName;
            }
            set {
                W.DefaultProductPropertiesFileName = value;
            }
        }
        
        public string defaultOrderStatus {
            get {
                return W.DefaultOrderStatus;
            }
            set {
                W.DefaultOrderStatus = value;
            }
        }
        
        public bool showNoneUserGroupInUserAccounts {
            get {
                return W.ShowNoneUserGroupInUserAccounts;
            }
            set {
                W.ShowNoneUserGroupInUserAccounts = value;
            }
        }
        
        public int tableBackupTimeout {
            get {
                return W.TableBackupTimeout;
            }
            set {
                W.TableBackupTimeout = value;
            }
        }
        
        public bool printShowDetails {
            get {
                return W.PrintShowDetails;
            }
            set {
                W.PrintShowDetails = value;
            }
        }
        
        public bool printAutoExpandDetails {
            get {
                return W.PrintAutoExpandDetails;
            }
            set {
                W.PrintAutoExpandDetails = value;
            }
        }
        
        public int analyticsActiveCustomerThreshold {
            get {
                return W.AnalyticsActiveCustomerThreshold;
            }
            set {
                W.AnalyticsActiveCustomerThreshold = value;
            }
        }
        
        public System.Collections.Specialized.StringCollection filterCommonFields {
            get {
                var collection = new System.Collections.Specialized.StringCollection();
                if (W.FilterCommonFields != null) {
                    collection.AddRange(W.FilterCommonFields.ToArray());
                }
                return collection;
            }
            set {
                W.FilterCommonFields = new System.Collections.Generic.List<string>();
                if (value != null) {
                    foreach (string s in value) {
                        W.FilterCommonFields.Add(s);
                    }
                }
            }
        }
        
        public System.Collections.Specialized.StringCollection filterCommonFieldsCustomer {
            get {
                var collection = new System.Collections.Specialized.StringCollection();
                if (W.FilterCommonFieldsCustomer != null) {
                    collection.AddRange(W.FilterCommonFieldsCustomer.ToArray());
                }
                return collection;
            }
            set {
                W.FilterCommonFieldsCustomer = new System.Collections.Generic.List<string>();
                if (value != null) {
                    foreach (string s in value) {
                        W.FilterCommonFieldsCustomer.Add(s);
                    }
                }
            }
        }
        
        public System.Collections.Specialized.StringCollection statusIconWindowsEventLog_SkipEventIDs {
            get {
                var collection = new System.Collections.Specialized.StringCollection();
                if (W.StatusIconWindowsEventLog_SkipEventIDs != null) {
                    collection.AddRange(W.StatusIconWindowsEventLog_SkipEventIDs.ToArray());
                }
                return collection;
            }
            set {
                W.StatusIconWindowsEventLog_SkipEventIDs = new System.Collections.Generic.List<string>();
                if (value != null) {
                    foreach (string s in value) {
                        W.StatusIconWindowsEventLog_SkipEventIDs.Add(s);
                    }
                }
            }
        }
        
        public bool internalUse {
            get {
                return W.InternalUse;
            }
            set {
                W.InternalUse = value;
            }
        }
        
        public int lastEventLogFilter {
            get {
                return W.LastEventLogFilter;
            }
            set {
                W.LastEventLogFilter = value;
            }
        }
        
        public int lastAuditTrailFilter {
            get {
                return W.LastAuditTrailFilter;
            }
            set {
                W.LastAuditTrailFilter = value;
            }
        }
        
        public int lastAuditTrailCategoryFilter {
            get {
                return W.LastAuditTrailCategoryFilter;
            }
            set {
                W.LastAuditTrailCategoryFilter = value;
            }
        }
        
        public int lastIllegalComputersFilter {
            get {
                return W.LastIllegalComputersFilter;
            }
            set {
                W.LastIllegalComputersFilter = value;
            }
        }
        
        public int lastActivationAttemptsFilter {
            get {
                return W.LastActivationAttemptsFilter;
            }
            set {
                W.LastActivationAttemptsFilter = value;
            }
        }
        
        public System.DateTime archiveLicenseFrom {
            get {
                return W.ArchiveLicenseFrom ?? System.DateTime.MinValue;
            }
            set {
                W.ArchiveLicenseFrom = value;
            }
        }
        
        public System.DateTime archiveLicenseTo {
            get {
                return W.ArchiveLicenseTo ?? System.DateTime.MinValue;
            }
            set {
                W.ArchiveLicenseTo = value;
            }
        }
        
        public bool archiveLicenseRevoked {
            get {
                return W.ArchiveLicenseRevoked;
            }
            set {
                W.ArchiveLicenseRevoked = value;
            }
        }
        
        public bool archiveLicenseExpiredTrials {
            get {
                return W.ArchiveLicenseExpiredTrials;
            }
            set {
                W.ArchiveLicenseExpiredTrials = value;
            }
        }
        
        public int archiveLicenseExpiredDays {
            get {
                return W.ArchiveLicenseExpiredDays;
            }
            set {
                W.ArchiveLicenseExpiredDays = value;
            }
        }
        
        public bool archiveLicenseLimitDateRange {
            get {
                return W.ArchiveLicenseLimitDateRange;
            }
            set {
                W.ArchiveLicenseLimitDateRange = value;
            }
        }
        
        public bool archiveLicenseSelectedRows {
            get {
                return W.ArchiveLicenseSelectedRows;
            }
            set {
                W.ArchiveLicenseSelectedRows = value;
            }
        }
        
        public bool useAgentAsService {
            get {
                return W.UseAgentAsService;
            }
            set {
                W.UseAgentAsService = value;
            }
        }
        
        public bool doNotShowAgentServiceWarningAgain {
            get {
                return W.DoNotShowAgentServiceWarningAgain;
            }
            set {
                W.DoNotShowAgentServiceWarningAgain = value;
            }
        }
        
        public bool enableCloudFloatingLicenseReclamation {
            get {
                return W.EnableCloudFloatingLicenseReclamation;
            }
            set {
                W.EnableCloudFloatingLicenseReclamation = value;
            }
        }
        
        public int cloudFloatingLicenseInactivityThresholdInMinutes {
            get {
                return W.CloudFloatingLicenseInactivityThresholdInMinutes;
            }
            set {
                W.CloudFloatingLicenseInactivityThresholdInMinutes = value;
            }
        }
        
        public string defaultLicenseServerProfile {
            get {
                return W.DefaultLicenseServerProfile;
            }
            set {
                W.DefaultLicenseServerProfile = value;
            }
        }
        
        public int cloudFloatingLicenseTimerFrequency {
            get {
                return W.CloudFloatingLicenseTimerFrequencyInMinutes;
            }
            set {
                W.CloudFloatingLicenseTimerFrequencyInMinutes = value;
            }
        }
        
        public bool allowExpiryDateOnPermanentLicense {
            get {
                return W.AllowExpiryDateOnPermanentLicense;
            }
            set {
                W.AllowExpiryDateOnPermanentLicense = value;
            }
        }
        
        public string systemFontSize {
            get {
                return W.SystemFontSize;
            }
            set {
                W.SystemFontSize = value;
            }
        }
        
        public string lastSavedLicenseFilename {
            get {
                return W.LastSavedLicenseFilename;
            }
            set {
                W.LastSavedLicenseFilename = value;
            }
        }
        
        public string microsoftGraphApiClientID {
            get {
                return W.MicrosoftGraphApiClientID;
            }
            set {
                W.MicrosoftGraphApiClientID = value;
            }
        }
        
        public string microsoftGraphApiTenantID {
            get {
                return W.MicrosoftGraphApiTenantID;
            }
            set {
                W.MicrosoftGraphApiTenantID = value;
            }
        }
        
        public string microsoftGraphApiClientSecret {
            get {
                return W.MicrosoftGraphApiClientSecret;
            }
            set {
                W.MicrosoftGraphApiClientSecret = value;
            }
        }
        
        public string microsoftGraphApiSenderEmail {
            get {
                return W.MicrosoftGraphApiSenderEmail;
            }
            set {
                W.MicrosoftGraphApiSenderEmail = value;
            }
        }
        
        public int microsoftGraphApiImageHandling {
            get {
                return W.MicrosoftGraphApiImageHandling;
            }
            set {
                W.MicrosoftGraphApiImageHandling = value;
            }
        }
        
        public bool applyMicrosoftGraphApiSettingsToServer {
            get {
                return W.ApplyMicrosoftGraphApiSettingsToServer;
            }
            set {
                W.ApplyMicrosoftGraphApiSettingsToServer = value;
            }
        }
        
        public string gmailApiClientID {
            get {
                return W.GmailApiClientID;
            }
            set {
                W.GmailApiClientID = value;
            }
        }
        
        public string gmailApiClientSecret {
            get {
                return W.GmailApiClientSecret;
            }
            set {
                W.GmailApiClientSecret = value;
            }
        }
        
        public string gmailApiSenderEmail {
            get {
                return W.GmailApiSenderEmail;
            }
            set {
                W.GmailApiSenderEmail = value;
            }
        }
        
        public int gmailApiImageHandling {
            get {
                return W.GmailApiImageHandling;
            }
            set {
                W.GmailApiImageHandling = value;
            }
        }
        
        public bool gmailApiUseServiceAccount {
            get {
                return W.GmailApiUseServiceAccount;
            }
            set {
                W.GmailApiUseServiceAccount = value;
            }
        }
        
        public bool applyGmailApiSettingsToServer {
            get {
                return W.ApplyGmailApiSettingsToServer;
            }
            set {
                W.ApplyGmailApiSettingsToServer = value;
            }
        }
        
        public bool skipSpecialDailyTasks {
            get {
                return W.SkipSpecialDailyTasks;
            }
            set {
                W.SkipSpecialDailyTasks = value;
            }
        }
        
        public int userDataEditor {
            get {
                return W.UserDataEditor;
            }
            set {
                W.UserDataEditor = value;
            }
        }
        
        public string qlmPortalUrl {
            get {
                return W.QlmPortalUrl;
            }
            set {
                W.QlmPortalUrl = value;
            }
        }
        
        public string qlmConnectionString {
            get {
                return W.QlmConnectionString;
            }
            set {
                W.QlmConnectionString = value;
            }
        }
        
        public string engineVersion {
            get {
                return W.EngineVersion;
            }
            set {
                W.EngineVersion = value;
            }
        }
        
        public string editLicenseFrmGeometry {
            get {
                return W.EditLicenseFrmGeometry;
            }
            set {
                W.EditLicenseFrmGeometry = value;
            }
        }
        
        public string createLicenseFrmGeometry {
            get {
                return W.CreateLicenseFrmGeometry;
            }
            set {
                W.CreateLicenseFrmGeometry = value;
            }
        }
        
        public string siteFrmGeometry {
            get {
                return W.SiteFrmGeometry;
            }
            set {
                W.SiteFrmGeometry = value;
            }
        }
        
        public string globalSearchFormGeometry {
            get {
                return W.GlobalSearchFormGeometry;
            }
            set {
                W.GlobalSearchFormGeometry = value;
            }
        }
        
        public string bulkUpdateFrmGeometry {
            get {
                return W.BulkUpdateFrmGeometry;
            }
            set {
                W.BulkUpdateFrmGeometry = value;
            }
        }
        
        public string auditTrailFrmGeometry {
            get {
                return W.AuditTrailFrmGeometry;
            }
            set {
                W.AuditTrailFrmGeometry = value;
            }
        }
        
        public string serverUpgradeRequestTicketVersion {
            get {
                return W.ServerUpgradeRequestTicketVersion;
            }
            set {
                W.ServerUpgradeRequestTicketVersion = value;
            }
        }
        
        public string globalSearchLastEmail {
            get {
                return W.GlobalSearchLastEmail;
            }
            set {
                W.GlobalSearchLastEmail = value;
            }
        }
        
        public string globalSearchLastIPAddress {
            get {
                return W.GlobalSearchLastIPAddress;
            }
            set {
                W.GlobalSearchLastIPAddress = value;
            }
        }
        
        public string globalSearchLastActivationKey {
            get {
                return W.GlobalSearchLastActivationKey;
            }
            set {
                W.GlobalSearchLastActivationKey = value;
            }
        }
        
        public string globalSearchLastInstallID {
            get {
                return W.GlobalSearchLastInstallID;
            }
            set {
                W.GlobalSearchLastInstallID = value;
            }
        }
        
        public string globalSearchLastComputerID {
            get {
                return W.GlobalSearchLastComputerID;
            }
            set {
                W.GlobalSearchLastComputerID = value;
            }
        }
        
        public string globalSearchLastComputerName {
            get {
                return W.GlobalSearchLastComputerName;
            }
            set {
                W.GlobalSearchLastComputerName = value;
            }
        }
        
        public string globalSearchLastFullName {
            get {
                return W.GlobalSearchLastFullName;
            }
            set {
                W.GlobalSearchLastFullName = value;
            }
        }
        
        public string globalSearchLastCompany {
            get {
                return W.GlobalSearchLastCompany;
            }
            set {
                W.GlobalSearchLastCompany = value;
            }
        }
        
        public bool globalSearchEmailChecked {
            get {
                return W.GlobalSearchEmailChecked;
            }
            set {
                W.GlobalSearchEmailChecked = value;
            }
        }
        
        public bool globalSearchFullNameChecked {
            get {
                return W.GlobalSearchFullNameChecked;
            }
            set {
                W.GlobalSearchFullNameChecked = value;
            }
        }
        
        public bool globalSearchCompanyChecked {
            get {
                return W.GlobalSearchCompanyChecked;
            }
            set {
                W.GlobalSearchCompanyChecked = value;
            }
        }
        
        public bool globalSearchActivationKeyChecked {
            get {
                return W.GlobalSearchActivationKeyChecked;
            }
            set {
                W.GlobalSearchActivationKeyChecked = value;
            }
        }
        
        public bool globalSearchComputerIDChecked {
            get {
                return W.GlobalSearchComputerIDChecked;
            }
            set {
                W.GlobalSearchComputerIDChecked = value;
            }
        }
        
        public bool globalSearchComputerNameChecked {
            get {
                return W.GlobalSearchComputerNameChecked;
            }
            set {
                W.GlobalSearchComputerNameChecked = value;
            }
        }
        
        public bool globalSearchIPAddressChecked {
            get {
                return W.GlobalSearchIPAddressChecked;
            }
            set {
                W.GlobalSearchIPAddressChecked = value;
            }
        }
        
        public bool globalSearchInstallIDChecked {
            get {
                return W.GlobalSearchInstallIDChecked;
            }
            set {
                W.GlobalSearchInstallIDChecked = value;
            }
        }
        
        public bool globalSearchCommentChecked {
            get {
                return W.GlobalSearchCommentChecked;
            }
            set {
                W.GlobalSearchCommentChecked = value;
            }
        }
        
        public bool globalSearchUserDataChecked {
            get {
                return W.GlobalSearchUserDataChecked;
            }
            set {
                W.GlobalSearchUserDataChecked = value;
            }
        }
        
        public int globalSearchMatchTypeCustomer {
            get {
                return W.GlobalSearchMatchTypeCustomer;
            }
            set {
                W.GlobalSearchMatchTypeCustomer = value;
            }
        }
        
        public int globalSearchMatchTypeCompany {
            get {
                return W.GlobalSearchMatchTypeCompany;
            }
            set {
                W.GlobalSearchMatchTypeCompany = value;
            }
        }
        
        public int globalSearchMatchTypeComputerID {
            get {
                return W.GlobalSearchMatchTypeComputerID;
            }
            set {
                W.GlobalSearchMatchTypeComputerID = value;
            }
        }
        
        public int globalSearchMatchTypeIPAddress {
            get {
                return W.GlobalSearchMatchTypeIPAddress;
            }
            set {
                W.GlobalSearchMatchTypeIPAddress = value;
            }
        }
        
        public int globalSearchMatchTypeComment {
            get {
                return W.GlobalSearchMatchTypeComment;
            }
            set {
                W.GlobalSearchMatchTypeComment = value;
            }
        }
        
        public int globalSearchMatchTypeFullName {
            get {
                return W.GlobalSearchMatchTypeFullName;
            }
            set {
                W.GlobalSearchMatchTypeFullName = value;
            }
        }
        
        public int globalSearchMatchTypeActivationKey {
            get {
                return W.GlobalSearchMatchTypeActivationKey;
            }
            set {
                W.GlobalSearchMatchTypeActivationKey = value;
            }
        }
        
        public int globalSearchMatchTypeComputerName {
            get {
                return W.GlobalSearchMatchTypeComputerName;
            }
            set {
                W.GlobalSearchMatchTypeComputerName = value;
            }
        }
        
        public int globalSearchMatchTypeInstallID {
            get {
                return W.GlobalSearchMatchTypeInstallID;
            }
            set {
                W.GlobalSearchMatchTypeInstallID = value;
            }
        }
        
        public int globalSearchMatchTypeUserData {
            get {
                return W.GlobalSearchMatchTypeUserData;
            }
            set {
                W.GlobalSearchMatchTypeUserData = value;
            }
        }
        
        public int statusIconScheduledTasks_MaxErrors {
            get {
                return W.StatusIconScheduledTasks_MaxErrors;
            }
            set {
                W.StatusIconScheduledTasks_MaxErrors = value;
            }
        }
        
        public int statusIconScheduledTasks_LastDays {
            get {
                return W.StatusIconScheduledTasks_LastDays;
            }
            set {
                W.StatusIconScheduledTasks_LastDays = value;
            }
        }
        
        public int statusIconWindowsEventLog_MaxErrors {
            get {
                return W.StatusIconWindowsEventLog_MaxErrors;
            }
            set {
                W.StatusIconWindowsEventLog_MaxErrors = value;
            }
        }
        
        public int statusIconWindowsEventLog_LastDays {
            get {
                return W.StatusIconWindowsEventLog_LastDays;
            }
            set {
                W.StatusIconWindowsEventLog_LastDays = value;
            }
        }
        
        public string lastEventViewerLayout {
            get {
                return W.LastEventViewerLayout;
            }
            set {
                W.LastEventViewerLayout = value;
            }
        }
        
        public string lastAuditTrailLayout {
            get {
                return W.LastAuditTrailLayout;
            }
            set {
                W.LastAuditTrailLayout = value;
            }
        }
        
        public string lastActivationAttemptsLayout {
            get {
                return W.LastActivationAttemptsLayout;
            }
            set {
                W.LastActivationAttemptsLayout = value;
            }
        }
        
        public string lastIllegalComputersLayout {
            get {
                return W.LastIllegalComputersLayout;
            }
            set {
                W.LastIllegalComputersLayout = value;
            }
        }
        
        public bool advancedFilterFormEnforceProduct {
            get {
                return W.AdvancedFilterFormEnforceProduct;
            }
            set {
                W.AdvancedFilterFormEnforceProduct = value;
            }
        }
        
        public bool advancedFilterFormEnforceMajorVersion {
            get {
                return W.AdvancedFilterFormEnforceMajorVersion;
            }
            set {
                W.AdvancedFilterFormEnforceMajorVersion = value;
            }
        }
        
        public bool advancedFilterFormEnforceMinorVersion {
            get {
                return W.AdvancedFilterFormEnforceMinorVersion;
            }
            set {
                W.AdvancedFilterFormEnforceMinorVersion = value;
            }
        }
        
        public int advancedFilterFormFeatureMatchOptions {
            get {
                return W.AdvancedFilterFormFeatureMatchOptions;
            }
            set {
                W.AdvancedFilterFormFeatureMatchOptions = value;
            }
        }
        
        public string advancedFilterFormProduct {
            get {
                return W.AdvancedFilterFormProduct;
            }
            set {
                W.AdvancedFilterFormProduct = value;
            }
        }
        
        public int advancedFilterFormMergeResultOptions {
            get {
                return W.AdvancedFilterFormMergeResultOptions;
            }
            set {
                W.AdvancedFilterFormMergeResultOptions = value;
            }
        }
        
        public string advancedFilterFormSelectedFeatures {
            get {
                return W.AdvancedFilterFormSelectedFeatures;
            }
            set {
                W.AdvancedFilterFormSelectedFeatures = value;
            }
        }
        
        public string advancedFilterFormSelectedProductProperties {
            get {
                return W.AdvancedFilterFormSelectedProductProperties;
            }
            set {
                W.AdvancedFilterFormSelectedProductProperties = value;
            }
        }
        
        public bool advancedFilterFormUseCurrentActiveSearch {
            get {
                return W.AdvancedFilterFormUseCurrentActiveSearch;
            }
            set {
                W.AdvancedFilterFormUseCurrentActiveSearch = value;
            }
        }
        
        public int advancedFilterFormProductPropertyMatchOptions {
            get {
                return W.AdvancedFilterFormProductPropertyMatchOptions;
            }
            set {
                W.AdvancedFilterFormProductPropertyMatchOptions = value;
            }
        }
        
        public bool displayProductPropertiesInColumns {
            get {
                return W.DisplayProductPropertiesInColumns;
            }
            set {
                W.DisplayProductPropertiesInColumns = value;
            }
        }
        
        /// <summary>
        /// Saves all settings to the JSON file.
        /// </summary>
        public void Save() {
            QlmUtils.QlmJsonSettingsManager.Instance.Save();
        }
        
        /// <summary>
        /// Reloads settings from the JSON file.
        /// </summary>
        public void Reload() {
            QlmUtils.QlmJsonSettingsManager.Instance.Reload();
        }
        
        // Helper methods for Point/Size parsing
        private static System.Drawing.Point ParsePoint(string s) {
            if (string.IsNullOrEmpty(s)) return System.Drawing.Point.Empty;
            try {
                var parts = s.Split('/');
                return new System.Drawing.Point(int.Parse(parts[0]), int.Parse(parts[1]));
            }
            catch {
                return System.Drawing.Point.Empty;
            }
        }
        
        private static System.Drawing.Size ParseSize(string s) {
            if (string.IsNullOrEmpty(s)) return System.Drawing.Size.Empty;
            try {
                var parts = s.Split('/');
                return new System.Drawing.Size(int.Parse(parts[0]), int.Parse(parts[1]));
            }
            catch {
                return System.Drawing.Size.Empty;
            }
        }
        
        public bool enableClientLanguageDetection {
            get {
                return W.EnableClientLanguageDetection;
            }
            set {
                W.EnableClientLanguageDetection = value;
            }
        }
    }
}
