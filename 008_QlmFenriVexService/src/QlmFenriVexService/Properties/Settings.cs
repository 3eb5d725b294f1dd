/*
 * Exposes four read-only application-scoped settings through one synchronized shared instance.
 * Each getter reads its named entry and casts it, and the DefaultSettingValue applies when the
 * configuration file gives no value.
 */
#pragma warning disable 1591

namespace QlmFenriVexService.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        /// <summary>
        /// Synchronized wraps the instance so that threads reading settings share one thread-safe
        /// object.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Instance {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("%Public%\\Documents\\Quick License Manager\\Qlm-Qb")]
        public string eventSubscriptionPath {
            get {
                return ((string)(this["eventSubscriptionPath"]));
            }
        }
        
        /// <summary>
        /// Base address only; httpPost appends the webhook path and query string to it before
        /// posting.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("https://licensing.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi")]
        public string serviceURL {
            get {
                return ((string)(this["serviceURL"]));
            }
        }
        
        /// <summary>
        /// When false, processItem and processNonInventoryItem accept every line without querying
        /// its custom fields.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool processQlmItemsOnly {
            get {
                return ((bool)(this["processQlmItemsOnly"]));
            }
        }
        
        /// <summary>
        /// When true, the invoice's first bill-address line becomes the company and the remaining
        /// lines shift up one; when false, the customer's company name is used.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool useAddress1AsCompanyName {
            get {
                return ((bool)(this["useAddress1AsCompanyName"]));
            }
        }
    }
}

#pragma warning restore 1591
