// Written for the build: the tray program's user settings (GarmeFen.Properties.Settings), which SysTrayFrm
// reads and saves and no part holds: one property per name it reads, with the type its use gives it. They are read
// from the program's .config file (GarmeFen.dll.config, section userSettings/GarmeFen.Properties.Settings).
using System.Configuration;

namespace GarmeFen.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AutoUpdateDatabase
        {
            get { return (bool)this["AutoUpdateDatabase"]; }
            set { this["AutoUpdateDatabase"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BackupDatabase
        {
            get { return (string)this["BackupDatabase"]; }
            set { this["BackupDatabase"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int BackupEmailProvider
        {
            get { return (int)this["BackupEmailProvider"]; }
            set { this["BackupEmailProvider"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int BackupOptions
        {
            get { return (int)this["BackupOptions"]; }
            set { this["BackupOptions"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BackupPassword
        {
            get { return (string)this["BackupPassword"]; }
            set { this["BackupPassword"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BackupRecipients
        {
            get { return (string)this["BackupRecipients"]; }
            set { this["BackupRecipients"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BackupServer
        {
            get { return (string)this["BackupServer"]; }
            set { this["BackupServer"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string BackupUser
        {
            get { return (string)this["BackupUser"]; }
            set { this["BackupUser"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string CompanyName
        {
            get { return (string)this["CompanyName"]; }
            set { this["CompanyName"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DatabaseServer
        {
            get { return (string)this["DatabaseServer"]; }
            set { this["DatabaseServer"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool DatabaseUpdatePending
        {
            get { return (bool)this["DatabaseUpdatePending"]; }
            set { this["DatabaseUpdatePending"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string DatabaseUser
        {
            get { return (string)this["DatabaseUser"]; }
            set { this["DatabaseUser"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int DelayBetweenBatchEmailSendsInMilliseconds
        {
            get { return (int)this["DelayBetweenBatchEmailSendsInMilliseconds"]; }
            set { this["DelayBetweenBatchEmailSendsInMilliseconds"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool EnableBackups
        {
            get { return (bool)this["EnableBackups"]; }
            set { this["EnableBackups"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int EventLogLevel
        {
            get { return (int)this["EventLogLevel"]; }
            set { this["EventLogLevel"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GmailDisplayName
        {
            get { return (string)this["GmailDisplayName"]; }
            set { this["GmailDisplayName"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool GmailEnableSsl
        {
            get { return (bool)this["GmailEnableSsl"]; }
            set { this["GmailEnableSsl"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int GmailImagesEmbedding
        {
            get { return (int)this["GmailImagesEmbedding"]; }
            set { this["GmailImagesEmbedding"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GmailPassword
        {
            get { return (string)this["GmailPassword"]; }
            set { this["GmailPassword"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GmailUser
        {
            get { return (string)this["GmailUser"]; }
            set { this["GmailUser"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GraphClientId
        {
            get { return (string)this["GraphClientId"]; }
            set { this["GraphClientId"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GraphClientSecret
        {
            get { return (string)this["GraphClientSecret"]; }
            set { this["GraphClientSecret"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int GraphImagesEmbedding
        {
            get { return (int)this["GraphImagesEmbedding"]; }
            set { this["GraphImagesEmbedding"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GraphSender
        {
            get { return (string)this["GraphSender"]; }
            set { this["GraphSender"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string GraphTenantId
        {
            get { return (string)this["GraphTenantId"]; }
            set { this["GraphTenantId"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LicenseDatabase
        {
            get { return (string)this["LicenseDatabase"]; }
            set { this["LicenseDatabase"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LicenseServerUrl
        {
            get { return (string)this["LicenseServerUrl"]; }
            set { this["LicenseServerUrl"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LiteSchedulerCannedEmailsPath
        {
            get { return (string)this["LiteSchedulerCannedEmailsPath"]; }
            set { this["LiteSchedulerCannedEmailsPath"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool LogErrors
        {
            get { return (bool)this["LogErrors"]; }
            set { this["LogErrors"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string LogFile
        {
            get { return (string)this["LogFile"]; }
            set { this["LogFile"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool LogInformation
        {
            get { return (bool)this["LogInformation"]; }
            set { this["LogInformation"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("1024")]
        public int LogMaxFileSize
        {
            get { return (int)this["LogMaxFileSize"]; }
            set { this["LogMaxFileSize"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("30")]
        public int LogRetentionDays
        {
            get { return (int)this["LogRetentionDays"]; }
            set { this["LogRetentionDays"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool LogToEventViewer
        {
            get { return (bool)this["LogToEventViewer"]; }
            set { this["LogToEventViewer"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("True")]
        public bool LogWarnings
        {
            get { return (bool)this["LogWarnings"]; }
            set { this["LogWarnings"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SchedulerSmtpAccount
        {
            get { return (string)this["SchedulerSmtpAccount"]; }
            set { this["SchedulerSmtpAccount"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpDisplayName
        {
            get { return (string)this["SmtpDisplayName"]; }
            set { this["SmtpDisplayName"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SmtpEnableSsl
        {
            get { return (bool)this["SmtpEnableSsl"]; }
            set { this["SmtpEnableSsl"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpFrom
        {
            get { return (string)this["SmtpFrom"]; }
            set { this["SmtpFrom"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpPassword
        {
            get { return (string)this["SmtpPassword"]; }
            set { this["SmtpPassword"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("25")]
        public int SmtpPort
        {
            get { return (int)this["SmtpPort"]; }
            set { this["SmtpPort"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SmtpRequiresAuthentication
        {
            get { return (bool)this["SmtpRequiresAuthentication"]; }
            set { this["SmtpRequiresAuthentication"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpServer
        {
            get { return (string)this["SmtpServer"]; }
            set { this["SmtpServer"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpUser
        {
            get { return (string)this["SmtpUser"]; }
            set { this["SmtpUser"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string SoftwareDatabase
        {
            get { return (string)this["SoftwareDatabase"]; }
            set { this["SoftwareDatabase"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string TimeZone
        {
            get { return (string)this["TimeZone"]; }
            set { this["TimeZone"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string TraceLogDir
        {
            get { return (string)this["TraceLogDir"]; }
            set { this["TraceLogDir"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string TransferFilesDir
        {
            get { return (string)this["TransferFilesDir"]; }
            set { this["TransferFilesDir"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string UpdatesDir
        {
            get { return (string)this["UpdatesDir"]; }
            set { this["UpdatesDir"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool UseLocalDatabase
        {
            get { return (bool)this["UseLocalDatabase"]; }
            set { this["UseLocalDatabase"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string WebServicePassword
        {
            get { return (string)this["WebServicePassword"]; }
            set { this["WebServicePassword"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string WebServiceUrl
        {
            get { return (string)this["WebServiceUrl"]; }
            set { this["WebServiceUrl"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string WebServiceUser
        {
            get { return (string)this["WebServiceUser"]; }
            set { this["WebServiceUser"] = value; }
        }
    }
}
