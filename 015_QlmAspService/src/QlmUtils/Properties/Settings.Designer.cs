using System.Configuration;
using System.Diagnostics;

namespace QlmUtils.Properties {

    [System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.5.0.0")]
    internal sealed class Settings : ApplicationSettingsBase {

        private static Settings defaultInstance = (Settings)ApplicationSettingsBase.Synchronized(new Settings());

        public static Settings DefaultInstance {
            get {
                return defaultInstance;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("0, 0")]
        public System.Drawing.Point position {
            get {
                return (System.Drawing.Point)this[ResourceStrings.GetMessage(277902)];
            }
            set {
                this[ResourceStrings.GetMessage(277998)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("960, 660")]
        public System.Drawing.Size size {
            get {
                return (System.Drawing.Size)this[ResourceStrings.GetMessage(278031)];
            }
            set {
                this[ResourceStrings.GetMessage(278032)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("OrderDate")]
        public string lastField {
            get {
                return (string)this[ResourceStrings.GetMessage(278048)];
            }
            set {
                this[ResourceStrings.GetMessage(278074)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("=")]
        public string lastOperator {
            get {
                return (string)this[ResourceStrings.GetMessage(278080)];
            }
            set {
                this[ResourceStrings.GetMessage(278109)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("products.xml")]
        public string productsXmlFile {
            get {
                return (string)this[ResourceStrings.GetMessage(278122)];
            }
            set {
                this[ResourceStrings.GetMessage(278138)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("queries.xml")]
        public string queriesXmlFile {
            get {
                return (string)this[ResourceStrings.GetMessage(278162)];
            }
            set {
                this[ResourceStrings.GetMessage(278218)] = value;
            }
        }

        [ApplicationScopedSetting]
        [DebuggerNonUserCode]
        [SpecialSetting(SpecialSetting.ConnectionString)]
        [DefaultSettingValue("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=C:\\Program Files\\Bratelor\\QuickLicenseMgr\\QlmWebSvc\\Db\\Qlm.mdb")]
        public string qlmConnectionString {
            get {
                return (string)this[ResourceStrings.GetMessage(278238)];
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">\r\n  <string>FullName:0:True</string>\r\n  <string>Email:1:True</string>\r\n  <string>Company:2:True</string>\r\n  <string>LicenseKeys.ID:3:False</string>\r\n  <string>ActivationKey:4:True</string>\r\n  <string>ComputerKey:5:True</string>\r\n  <string>ComputerID:6:True</string>\r\n  <string>ComputerName:7:True</string>\r\n  <string>UserID:8:False</string>\r\n  <string>ProductID:9:True</string>\r\n  <string>MajorVersion:10:True</string>\r\n  <string>MinorVersion:11:True</string>\r\n  <string>OrderID:12:True</string>\r\n  <string>OrderDate:13:True</string>\r\n  <string>NumLicenses:14:True</string>\r\n  <string>AvailableLicenses:15:True</string>\r\n  <string>ActivationDate:16:True</string>\r\n  <string>LastAccessedDate:17:True</string>\r\n  <string>ActivationCount:18:True</string>\r\n  <string>Comment:19:True</string>\r\n  <string>MaintenancePlan:20:True</string>\r\n  <string>MaintenanceRenewalDate:21:True</string>\r\n  <string>ReleaseCount:22:True</string>\r\n  <string>ReleaseDate:23:True</string>\r\n  <string>ClientVersion:24:False</string>\r\n  <string>Disabled:25:True</string>\r\n  <string>IncludeInMailList:26:True</string>\r\n  <string>GenericLicense:27:True</string>\r\n  <string>Customers.ID:28:False</string>\r\n  <string>Phone:29:False</string>\r\n  <string>Fax:30:False</string>\r\n  <string>Mobile:31:False</string>\r\n  <string>Address1:32:False</string>\r\n  <string>Address2:33:False</string>\r\n  <string>State:34:False</string>\r\n  <string>Country:35:False</string>\r\n  <string>IPAddress:36:False</string>\r\n  <string>Zip:37:False</string>\r\n  <string>City:38:False</string>\r\n  <string>Notes:39:False</string>\r\n</ArrayOfString>")]
        public System.Collections.Specialized.StringCollection Fields {
            get {
                return (System.Collections.Specialized.StringCollection)this[ResourceStrings.GetMessage(278257)];
            }
            set {
                this[ResourceStrings.GetMessage(278280)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("1962-01-01")]
        public System.DateTime lastSynchronizationDate {
            get {
                return (System.DateTime)this[ResourceStrings.GetMessage(278287)];
            }
            set {
                this[ResourceStrings.GetMessage(278295)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool showFeatures {
            get {
                return (bool)this[ResourceStrings.GetMessage(278335)];
            }
            set {
                this[ResourceStrings.GetMessage(278340)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool logToFile {
            get {
                return (bool)this[ResourceStrings.GetMessage(276544)];
            }
            set {
                this[ResourceStrings.GetMessage(276570)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool logClearLogFile {
            get {
                return (bool)this[ResourceStrings.GetMessage(276564)];
            }
            set {
                this[ResourceStrings.GetMessage(276580)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("512")]
        public int logMaxSize {
            get {
                return (int)this[ResourceStrings.GetMessage(276596)];
            }
            set {
                this[ResourceStrings.GetMessage(276759)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string logFilename {
            get {
                return (string)this[ResourceStrings.GetMessage(276770)];
            }
            set {
                this[ResourceStrings.GetMessage(276798)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool logToEventLog {
            get {
                return (bool)this[ResourceStrings.GetMessage(271633)];
            }
            set {
                this[ResourceStrings.GetMessage(272450)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool logErrors {
            get {
                return (bool)this[ResourceStrings.GetMessage(272464)];
            }
            set {
                this[ResourceStrings.GetMessage(272490)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool logWarnings {
            get {
                return (bool)this[ResourceStrings.GetMessage(272570)];
            }
            set {
                this[ResourceStrings.GetMessage(272598)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool logInformation {
            get {
                return (bool)this[ResourceStrings.GetMessage(272638)];
            }
            set {
                this[ResourceStrings.GetMessage(318793)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool upgradeConfig {
            get {
                return (bool)this[ResourceStrings.GetMessage(318815)];
            }
            set {
                this[ResourceStrings.GetMessage(318817)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("LICENSE-KEY-PLACEHOLDER")]
        public string licenseKey {
            get {
                return (string)this[ResourceStrings.GetMessage(318886)];
            }
            set {
                this[ResourceStrings.GetMessage(318931)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("True")]
        public bool upgradeDb {
            get {
                return (bool)this[ResourceStrings.GetMessage(318958)];
            }
            set {
                this[ResourceStrings.GetMessage(318960)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string proxyUser {
            get {
                return (string)this[ResourceStrings.GetMessage(319004)];
            }
            set {
                this[ResourceStrings.GetMessage(319102)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string proxyDomain {
            get {
                return (string)this[ResourceStrings.GetMessage(319112)];
            }
            set {
                this[ResourceStrings.GetMessage(319108)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("")]
        public string proxyPwd {
            get {
                return (string)this[ResourceStrings.GetMessage(319120)];
            }
            set {
                this[ResourceStrings.GetMessage(319145)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool useProxy {
            get {
                return (bool)this[ResourceStrings.GetMessage(319138)];
            }
            set {
                this[ResourceStrings.GetMessage(319163)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Format({0}, \"YYYY-MM-DD\")")]
        public string sqlDateFieldFormat {
            get {
                return (string)this[ResourceStrings.GetMessage(319156)];
            }
            set {
                this[ResourceStrings.GetMessage(319223)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("yyyy-MM-dd")]
        public string sqlDateValueFormat {
            get {
                return (string)this[ResourceStrings.GetMessage(319258)];
            }
            set {
                this[ResourceStrings.GetMessage(319277)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("yyyy-MM-dd HH:mm:ss")]
        public string sqlDateTimeFormat {
            get {
                return (string)this[ResourceStrings.GetMessage(319280)];
            }
            set {
                this[ResourceStrings.GetMessage(319298)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool createLicenseXml {
            get {
                return (bool)this[ResourceStrings.GetMessage(319316)];
            }
            set {
                this[ResourceStrings.GetMessage(319333)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("'")]
        public string sqlDateQuote {
            get {
                return (string)this[ResourceStrings.GetMessage(319350)];
            }
            set {
                this[ResourceStrings.GetMessage(319387)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("MS-Access")]
        public string dbEngine {
            get {
                return (string)this[ResourceStrings.GetMessage(325222)];
            }
            set {
                this[ResourceStrings.GetMessage(325249)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("'")]
        public string sqlCustomDateQuote {
            get {
                return (string)this[ResourceStrings.GetMessage(325559)];
            }
            set {
                this[ResourceStrings.GetMessage(325631)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("{00000000-0000-0000-0000-000000000000}")]
        public string communicationEncryptionKey {
            get {
                return (string)this[ResourceStrings.GetMessage(323836)];
            }
            set {
                this[ResourceStrings.GetMessage(323956)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool showQueryDetails {
            get {
                return (bool)this[ResourceStrings.GetMessage(324074)];
            }
            set {
                this[ResourceStrings.GetMessage(324110)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool enable50Beta {
            get {
                return (bool)this[ResourceStrings.GetMessage(324173)];
            }
            set {
                this[ResourceStrings.GetMessage(324186)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Email")]
        public string lastCustomersField {
            get {
                return (string)this[ResourceStrings.GetMessage(324183)];
            }
            set {
                this[ResourceStrings.GetMessage(324228)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("=")]
        public string lastCustomersOperator {
            get {
                return (string)this[ResourceStrings.GetMessage(324247)];
            }
            set {
                this[ResourceStrings.GetMessage(324285)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("False")]
        public bool lastCustomersSearchAll {
            get {
                return (bool)this[ResourceStrings.GetMessage(324330)];
            }
            set {
                this[ResourceStrings.GetMessage(324337)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("365")]
        public double maintenancePlanPeriodInDays {
            get {
                return (double)this[ResourceStrings.GetMessage(324376)];
            }
            set {
                this[ResourceStrings.GetMessage(324388)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("Default")]
        public string webServiceProfile {
            get {
                return (string)this[ResourceStrings.GetMessage(324416)];
            }
            set {
                this[ResourceStrings.GetMessage(324434)] = value;
            }
        }

        [UserScopedSetting]
        [DebuggerNonUserCode]
        [DefaultSettingValue("5.0.00")]
        public string engineVersion {
            get {
                return (string)this[ResourceStrings.GetMessage(324501)];
            }
            set {
                this[ResourceStrings.GetMessage(324515)] = value;
            }
        }
    }
}
