namespace QlmOffice365.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string applicationID {
            get {
                return ((string)(this["applicationID"]));
            }
            set {
                this["applicationID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://login.windows.net/yourdomain.onmicrosoft.com")]
        public string o365AuthorityUrl {
            get {
                return ((string)(this["o365AuthorityUrl"]));
            }
            set {
                this["o365AuthorityUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://licenseserver.example/demo/LicenseServer/api/v1/Api")]
        public string licenseServerUrl {
            get {
                return ((string)(this["licenseServerUrl"]));
            }
            set {
                this["licenseServerUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_COMMUNICATION_ENCRYPTION_KEY")]
        public string communicationEncryptionKey {
            get {
                return ((string)(this["communicationEncryptionKey"]));
            }
            set {
                this["communicationEncryptionKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("YOUR_ADMIN_ENCRYPTION_KEY")]
        public string adminEncryptionKey {
            get {
                return ((string)(this["adminEncryptionKey"]));
            }
            set {
                this["adminEncryptionKey"] = value;
            }
        }
    }
}
