/*
 * Exposes the application's user settings through one shared object whose properties read and
 * write two sections of a JSON-backed store, QlmApp and QlmWeb, both reached through
 * QlmJsonSettingsManager.Instance. No value is cached here: each getter and setter goes through
 * the manager at the moment of the call, so it works on whichever section object the manager holds
 * then. Callers assign properties and then call Save to have the manager persist them, or call
 * Reload to have it re-read them. The settings attributes on each property are metadata only, and
 * no code in this class reads them to supply defaults.
 */
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using QlmUtils;

namespace IsQuickLicenseMgr.Properties {
    
    
    /// <summary>
    /// A plain sealed class rather than an ApplicationSettingsBase subclass, so it has no settings
    /// provider, change events or property bag; every member resolves directly against the JSON
    /// sections.
    /// </summary>
    public sealed class Settings {
        
        /// <summary>
        /// Created once during type initialization and never replaced; since the instance carries
        /// no data of its own, sharing it only shares the route to the manager's sections.
        /// </summary>
        private static readonly Settings defaultInstance = new Settings();
        
        /// <summary>
        /// Every caller gets the same instance, so Settings.Default and any other reference to this
        /// class read and write the same section objects.
        /// </summary>
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Ignores its argument entirely and returns the shared instance, so passing null or an
        /// unrelated SettingsBase makes no difference to the result.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        public static global::IsQuickLicenseMgr.Properties.Settings Synchronized(global::System.Configuration.SettingsBase settings) {
            return defaultInstance;
        }

        /// <summary>
        /// Always yields null because this class holds no ApplicationSettingsBase; code that casts
        /// a Settings and then calls members on the result throws NullReferenceException.
        /// </summary>
        public static explicit operator global::System.Configuration.ApplicationSettingsBase(Settings s) {
            return null;
        }

        /// <summary>
        /// Expression-bodied, so every read walks Instance.Settings.QlmApp afresh instead of
        /// caching it; if Reload leaves a different object there, later property calls use that
        /// object, and a null at any step throws NullReferenceException.
        /// </summary>
        private QlmAppJsonSettings _appSettings => QlmJsonSettingsManager.Instance.Settings.QlmApp;

        /// <summary>
        /// The same fresh lookup as _appSettings, but for the QlmWeb section; it backs the
        /// key-generation defaults, the upgrade flags, the engine version, the beta flag, the
        /// products file, the font size and the user-group visibility flag.
        /// </summary>
        private QlmWebJsonSettings _webSettings => QlmJsonSettingsManager.Instance.Settings.QlmWeb;

        /// <summary>
        /// Backed by QlmApp. The getter returns the section's stored bool as it is; this class does
        /// not apply the attribute's True, so the effective initial value is whatever the manager
        /// put into the section.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool showStartupWizard {
            get {
                return _appSettings.ShowStartupWizard;
            }
            set {
                _appSettings.ShowStartupWizard = value;
            }
        }

        /// <summary>
        /// Plain int pass-through to QlmApp with no range check; any value, including negatives, is
        /// stored exactly as given and read back unchanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int startupWizardLicenseModel {
            get {
                return _appSettings.StartupWizardLicenseModel;
            }
            set {
                _appSettings.StartupWizardLicenseModel = value;
            }
        }
        
        /// <summary>
        /// String pass-through to QlmApp that keeps null and empty distinct; the attribute's empty
        /// default is not substituted for null, so a caller testing for an unset key should check
        /// both.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string licenseKey {
            get {
                return _appSettings.LicenseKey;
            }
            set {
                _appSettings.LicenseKey = value;
            }
        }
        
        /// <summary>
        /// Stored in QlmApp as an int; this class does no mapping between the number and any
        /// language, so callers own the meaning of each value, with 0 matching the attribute's
        /// declared default.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int startupWizardLanguage {
            get {
                return _appSettings.StartupWizardLanguage;
            }
            set {
                _appSettings.StartupWizardLanguage = value;
            }
        }
        
        /// <summary>
        /// Spelled starupWizardAppType here and StarupWizardAppType on QlmApp, and callers must use
        /// that exact spelling; it is an int pass-through with no validation.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int starupWizardAppType {
            get {
                return _appSettings.StarupWizardAppType;
            }
            set {
                _appSettings.StarupWizardAppType = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; the getter does not fall back to the attribute's Default text, so a
        /// section without a value yields whatever the section object holds, possibly null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Default")]
        public string webServiceProfile {
            get {
                return _appSettings.WebServiceProfile;
            }
            set {
                _appSettings.WebServiceProfile = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool; the setter only assigns the section member and writes nothing to disk
        /// itself, so the new value reaches storage through Save.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool connectToWSAtStartup {
            get {
                return _appSettings.ConnectToWSAtStartup;
            }
            set {
                _appSettings.ConnectToWSAtStartup = value;
            }
        }
        
        /// <summary>
        /// QlmApp string passed through untouched; no parsing or format check happens here, so a
        /// malformed string is stored and returned as it is.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("default")]
        public string mainWindowGeometry {
            get {
                return _appSettings.MainWindowGeometry;
            }
            set {
                _appSettings.MainWindowGeometry = value;
            }
        }
        
        /// <summary>
        /// QlmApp string returned exactly as stored, whether relative or absolute, with no path
        /// resolution or existence check in this class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("log_file.txt")]
        public string logFilename {
            get {
                return _appSettings.LogFilename;
            }
            set {
                _appSettings.LogFilename = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool that is independent of logToEventLog, so both, either or neither destination
        /// flag can be on at once.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool logToFile {
            get {
                return _appSettings.LogToFile;
            }
            set {
                _appSettings.LogToFile = value;
            }
        }
        
        /// <summary>
        /// QlmApp int with no lower or upper bound enforced here; zero and negative values are
        /// accepted and stored, so any consumer must guard its own limits.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int logMaxSize {
            get {
                return _appSettings.LogMaxSize;
            }
            set {
                _appSettings.LogMaxSize = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool read and written directly; it is independent of logToFile, so it can be true
        /// while file logging is off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool logClearLogFile {
            get {
                return _appSettings.LogClearLogFile;
            }
            set {
                _appSettings.LogClearLogFile = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool; setting it has no immediate effect inside this class, since nothing here
        /// opens, registers or writes to any log.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool logToEventLog {
            get {
                return _appSettings.LogToEventLog;
            }
            set {
                _appSettings.LogToEventLog = value;
            }
        }
        
        /// <summary>
        /// First of three separate QlmApp level flags (errors, warnings, information); each is
        /// stored on its own, so enabling one never implies another.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool logErrors {
            get {
                return _appSettings.LogErrors;
            }
            set {
                _appSettings.LogErrors = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool independent of logErrors and logInformation; turning it on does not switch
        /// either of them on or off.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool logWarnings {
            get {
                return _appSettings.LogWarnings;
            }
            set {
                _appSettings.LogWarnings = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool; like the other two level flags it is a raw pass-through, and no combined
        /// mask is built from the three.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool logInformation {
            get {
                return _appSettings.LogInformation;
            }
            set {
                _appSettings.LogInformation = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool stored independently of the proxy credentials; setting it to false leaves
        /// proxyUser, proxyDomain and proxyPwd as they are in the section.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool useProxy {
            get {
                return _appSettings.UseProxy;
            }
            set {
                _appSettings.UseProxy = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; null and empty both pass through, and nothing here trims or validates the
        /// text.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string proxyUser {
            get {
                return _appSettings.ProxyUser;
            }
            set {
                _appSettings.ProxyUser = value;
            }
        }
        
        /// <summary>
        /// QlmApp string kept as a member separate from proxyUser; this class never joins the two
        /// into a single account string.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string proxyDomain {
            get {
                return _appSettings.ProxyDomain;
            }
            set {
                _appSettings.ProxyDomain = value;
            }
        }
        
        /// <summary>
        /// QlmApp string returned exactly as the section holds it; this class applies no
        /// transformation on get or set, so callers receive whatever form the section stores.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string proxyPwd {
            get {
                return _appSettings.ProxyPwd;
            }
            set {
                _appSettings.ProxyPwd = value;
            }
        }

        /// <summary>
        /// QlmApp bool distinct from useProxy; the two flags are read and written independently,
        /// and this class does not keep them consistent with each other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool useProxyHost {
            get {
                return _appSettings.UseProxyHost;
            }
            set {
                _appSettings.UseProxyHost = value;
            }
        }
        
        /// <summary>
        /// QlmApp string with no address parsing; this class passes an empty string through as
        /// empty and null as null, without converting one to the other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string proxyHost {
            get {
                return _appSettings.ProxyHost;
            }
            set {
                _appSettings.ProxyHost = value;
            }
        }
        
        /// <summary>
        /// The port is kept as a string rather than an int, so text such as "8080", and also
        /// non-numeric input, is stored unchanged; any conversion to a number must happen in the
        /// caller.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string proxyPort {
            get {
                return _appSettings.ProxyPort;
            }
            set {
                _appSettings.ProxyPort = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; nothing here compares it with known theme names, so differences in case
        /// or spelling are stored as given.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Dark")]
        public string colorTheme {
            get {
                return _appSettings.ColorTheme;
            }
            set {
                _appSettings.ColorTheme = value;
            }
        }
        
        /// <summary>
        /// QlmApp string independent of colorTheme; changing the theme does not reset the palette,
        /// so any combination of the two can be stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Dark Blue")]
        public string colorPalette {
            get {
                return _appSettings.ColorPalette;
            }
            set {
                _appSettings.ColorPalette = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool stored apart from colorTheme; setting colorTheme does not change this flag,
        /// so callers update both when both should change.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool colorThemeSelected {
            get {
                return _appSettings.ColorThemeSelected;
            }
            set {
                _appSettings.ColorThemeSelected = value;
            }
        }
        
        /// <summary>
        /// Backed by QlmWeb even though its companion systemFont lives in QlmApp, so the font name
        /// and the font size are stored in different sections.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Medium")]
        public string systemFontSize {
            get {
                return _webSettings.SystemFontSize;
            }
            set {
                _webSettings.SystemFontSize = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; the split from systemFontSize matters when code works on one section
        /// object directly instead of going through these properties.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Default System Font")]
        public string systemFont {
            get {
                return _appSettings.SystemFont;
            }
            set {
                _appSettings.SystemFont = value;
            }
        }
        
        /// <summary>
        /// QlmApp string that is not checked against any list of skins; unknown names are stored
        /// and returned unchanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Dev Express Design")]
        public string navBarSkin {
            get {
                return _appSettings.NavBarSkin;
            }
            set {
                _appSettings.NavBarSkin = value;
            }
        }
        
        /// <summary>
        /// QlmApp string independent of navBarSkin; the two skins are separate members, and this
        /// class never keeps them in step.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("Dark Side")]
        public string ribbonSkin {
            get {
                return _appSettings.RibbonSkin;
            }
            set {
                _appSettings.RibbonSkin = value;
            }
        }
        
        /// <summary>
        /// QlmWeb bool written and read directly; nothing in this class clears it after a read, so
        /// a true value stays true until some caller sets it to false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool upgradeConfig {
            get {
                return _webSettings.UpgradeConfig;
            }
            set {
                _webSettings.UpgradeConfig = value;
            }
        }
        
        /// <summary>
        /// QlmWeb bool kept apart from upgradeConfig, so either one may be true while the other is
        /// false.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool upgradeDb {
            get {
                return _webSettings.UpgradeDb;
            }
            set {
                _webSettings.UpgradeDb = value;
            }
        }
        
        /// <summary>
        /// QlmWeb bool; a plain pass-through with no side effects when it is toggled.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool enableBeta {
            get {
                return _webSettings.EnableBeta;
            }
            set {
                _webSettings.EnableBeta = value;
            }
        }
        
        /// <summary>
        /// QlmWeb string that is compared with nothing here, so any value is stored as given; the
        /// attribute's V22 text is not substituted when the section holds no value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("V22")]
        public string engineVersion {
            get {
                return _webSettings.EngineVersion;
            }
            set {
                _webSettings.EngineVersion = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool returned as stored; although it sits between QlmWeb-backed members, it
        /// belongs to the app section.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool enableMultiByte {
            get {
                return _appSettings.EnableMultiByte;
            }
            set {
                _appSettings.EnableMultiByte = value;
            }
        }
        
        /// <summary>
        /// QlmWeb string naming a file; no path is combined or checked here, so a bare name like
        /// products.xml comes back bare, and resolving it is left to the caller.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("products.xml")]
        public string productsXmlFile {
            get {
                return _webSettings.ProductsXmlFile;
            }
            set {
                _webSettings.ProductsXmlFile = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool that this class only stores and never enforces, so any gating of key editing
        /// must read this flag where the editing happens.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool allowEditEncryptionKeys {
            get {
                return _appSettings.AllowEditEncryptionKeys;
            }
            set {
                _appSettings.AllowEditEncryptionKeys = value;
            }
        }
        
        /// <summary>
        /// QlmApp int with no validation; 1024, 2048 or 4096, and also 0 or negatives, are all
        /// accepted and returned unchanged, so the consumer must reject sizes it cannot use.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("2048")]
        public int rsaBitStrength {
            get {
                return _appSettings.RsaBitStrength;
            }
            set {
                _appSettings.RsaBitStrength = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool read and written directly, with no side effects.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool showCodeGeneratorWarning {
            get {
                return _appSettings.ShowCodeGeneratorWarning;
            }
            set {
                _appSettings.ShowCodeGeneratorWarning = value;
            }
        }
        
        /// <summary>
        /// QlmApp int; this class defines no mapping from the number to a format, so callers
        /// interpret each value, with 1 as the attribute's declared default.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int releaseNotesFormat {
            get {
                return _appSettings.ReleaseNotesFormat;
            }
            set {
                _appSettings.ReleaseNotesFormat = value;
            }
        }
        
        /// <summary>
        /// QlmWeb holds this date as nullable, and the getter maps null to DateTime.MinValue, so an
        /// unset date reads as 0001-01-01 00:00. The setter always stores a non-null value, so
        /// after any assignment, even of MinValue itself, the section no longer holds null.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01 00:00:00Z")]
        public System.DateTime generateKeyDate {
            get {
                return _webSettings.GenerateKeyDate ?? DateTime.MinValue;
            }
            set {
                _webSettings.GenerateKeyDate = value;
            }
        }
        
        /// <summary>
        /// QlmWeb int; no unit conversion or bound is applied here, so 0 or a negative value stored
        /// by a caller comes back unchanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("365")]
        public int generateKeyDuration {
            get {
                return _webSettings.GenerateKeyDuration;
            }
            set {
                _webSettings.GenerateKeyDuration = value;
            }
        }
        
        /// <summary>
        /// QlmWeb string stored as one opaque value; this class does not split, parse or validate
        /// its contents.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string generateKeyFeatures {
            get {
                return _webSettings.GenerateKeyFeatures;
            }
            set {
                _webSettings.GenerateKeyFeatures = value;
            }
        }
        
        /// <summary>
        /// Exposes a char over a string held in QlmWeb. The getter returns the first character, so
        /// "T" gives 'T' and "TX" also gives 'T', while null or empty falls back to 'P'. The setter
        /// stores a one-character string, so values written through here round-trip exactly.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("P")]
        public char generateKeyLicenseType {
            get {
                return (!string.IsNullOrEmpty(_webSettings.GenerateKeyLicenseType)) ? _webSettings.GenerateKeyLicenseType[0] : 'P';
            }
            set {
                _webSettings.GenerateKeyLicenseType = value.ToString();
            }
        }
        
        /// <summary>
        /// QlmWeb int; zero or negative counts are accepted here, so whatever generates keys must
        /// handle them itself.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int generateKeyNumKeys {
            get {
                return _webSettings.GenerateKeyNumKeys;
            }
            set {
                _webSettings.GenerateKeyNumKeys = value;
            }
        }
        
        /// <summary>
        /// QlmWeb string; no lookup against any product list happens here, so a value that matches
        /// no current product is still returned as stored.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string generateKeyProduct {
            get {
                return _webSettings.GenerateKeyProduct;
            }
            set {
                _webSettings.GenerateKeyProduct = value;
            }
        }
        
        /// <summary>
        /// QlmWeb int returned exactly as stored; the attribute's 0 is descriptive only and is
        /// never used as a fallback.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int generateKeySeats {
            get {
                return _webSettings.GenerateKeySeats;
            }
            set {
                _webSettings.GenerateKeySeats = value;
            }
        }
        
        /// <summary>
        /// QlmWeb string separate from engineVersion in the same section; setting one does not
        /// update the other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string generateKeyEngine {
            get {
                return _webSettings.GenerateKeyEngine;
            }
            set {
                _webSettings.GenerateKeyEngine = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool, stored apart from the QlmWeb key-generation defaults, so changing it leaves
        /// those defaults as they are.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool showGenerateKeysTab {
            get {
                return _appSettings.ShowGenerateKeysTab;
            }
            set {
                _appSettings.ShowGenerateKeysTab = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool independent of showGenerateKeysTab; each one is read and written separately.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool doNotShowGenerateKeysWarning {
            get {
                return _appSettings.DoNotShowGenerateKeysWarning;
            }
            set {
                _appSettings.DoNotShowGenerateKeysWarning = value;
            }
        }
        
        /// <summary>
        /// QlmApp int stored with no bound; 0, any negative number or an oversized one is returned
        /// as given, so clamping is left to whatever applies the position.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int splitterVerticalWizardPreviewPosition {
            get {
                return _appSettings.SplitterVerticalWizardPreviewPosition;
            }
            set {
                _appSettings.SplitterVerticalWizardPreviewPosition = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool; toggling it here changes only the stored value and triggers nothing else in
        /// this class.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool enableVisualStudioIntegration {
            get {
                return _appSettings.EnableVisualStudioIntegration;
            }
            set {
                _appSettings.EnableVisualStudioIntegration = value;
            }
        }
        
        /// <summary>
        /// QlmApp int in the analytics filter group, stored apart from the trial analytics
        /// counterparts, so changing one group never alters the other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public int analyticsLastDayFilter {
            get {
                return _appSettings.AnalyticsLastDayFilter;
            }
            set {
                _appSettings.AnalyticsLastDayFilter = value;
            }
        }
        
        /// <summary>
        /// QlmApp string stored verbatim; the attribute's System.DateTime text is only declared
        /// metadata, and nothing here converts the string to or from a type.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("System.DateTime")]
        public string analyticsLastDateFieldFilter {
            get {
                return _appSettings.AnalyticsLastDateFieldFilter;
            }
            set {
                _appSettings.AnalyticsLastDateFieldFilter = value;
            }
        }
        
        /// <summary>
        /// QlmApp string, whereas startupWizardLicenseModel is an int, so one cannot be assigned to
        /// the other without conversion.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("V22")]
        public string analyticsLastLicenseModel {
            get {
                return _appSettings.AnalyticsLastLicenseModel;
            }
            set {
                _appSettings.AnalyticsLastLicenseModel = value;
            }
        }
        
        /// <summary>
        /// QlmApp holds a nullable date, and the getter turns null into DateTime.MinValue, so an
        /// unset bound reads as 0001-01-01. The setter stores whatever it is given, with no check
        /// against analyticsCustomDateFilterTo.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01 00:00:00Z")]
        public System.DateTime analyticsCustomDateFilterFrom {
            get {
                return _appSettings.AnalyticsCustomDateFilterFrom ?? DateTime.MinValue;
            }
            set {
                _appSettings.AnalyticsCustomDateFilterFrom = value;
            }
        }
        
        /// <summary>
        /// Uses the same null-to-MinValue mapping as the From bound; if both are unset, each reads
        /// as 0001-01-01, giving a range from MinValue to MinValue, and a To earlier than From is
        /// stored without complaint.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0001-01-01 00:00:00Z")]
        public System.DateTime analyticsCustomDateFilterTo {
            get {
                return _appSettings.AnalyticsCustomDateFilterTo ?? DateTime.MinValue;
            }
            set {
                _appSettings.AnalyticsCustomDateFilterTo = value;
            }
        }
        
        /// <summary>
        /// QlmApp int; no check against the number of tab pages happens here, so an out-of-range
        /// index is stored and returned unchanged.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int analyticsStartupTabPage {
            get {
                return _appSettings.AnalyticsStartupTabPage;
            }
            set {
                _appSettings.AnalyticsStartupTabPage = value;
            }
        }
        
        /// <summary>
        /// QlmApp int separate from analyticsLastDayFilter, although both declare 7 in their
        /// attributes.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public int trialAnalyticsLastDayFilter {
            get {
                return _appSettings.TrialAnalyticsLastDayFilter;
            }
            set {
                _appSettings.TrialAnalyticsLastDayFilter = value;
            }
        }
        
        /// <summary>
        /// QlmApp string kept apart from analyticsLastDateFieldFilter; the same text can be stored
        /// in both without either one affecting the other.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("System.DateTime")]
        public string trialAnalyticsLastDateFieldFilter {
            get {
                return _appSettings.TrialAnalyticsLastDateFieldFilter;
            }
            set {
                _appSettings.TrialAnalyticsLastDateFieldFilter = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; the getter does not substitute the attribute's All text, so an unset
        /// value comes back as whatever the section holds rather than All.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("All")]
        public string trialAnalyticsProductFilter {
            get {
                return _appSettings.TrialAnalyticsProductFilter;
            }
            set {
                _appSettings.TrialAnalyticsProductFilter = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; no existence or format check is made on the stored value.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string lastWrappedAppFile {
            get {
                return _appSettings.LastWrappedAppFile;
            }
            set {
                _appSettings.LastWrappedAppFile = value;
            }
        }
        
        /// <summary>
        /// QlmApp string stored separately from lastWrappedAppFile, so clearing one leaves the
        /// other in place.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string lastWrappedAppIconFile {
            get {
                return _appSettings.LastWrappedAppIconFile;
            }
            set {
                _appSettings.LastWrappedAppIconFile = value;
            }
        }
        
        /// <summary>
        /// QlmApp string passed through unchanged; whatever the caller stores is returned as given.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string lastWrappedDigitalCertificate {
            get {
                return _appSettings.LastWrappedDigitalCertificate;
            }
            set {
                _appSettings.LastWrappedDigitalCertificate = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; nothing here stops it from equalling protectedAppWizardSourceFolder, so
        /// callers must check that themselves where it matters.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string protectedAppWizardTargetFolder {
            get {
                return _appSettings.ProtectedAppWizardTargetFolder;
            }
            set {
                _appSettings.ProtectedAppWizardTargetFolder = value;
            }
        }
        
        /// <summary>
        /// QlmApp string with no normalisation, so trailing separators and relative paths are kept
        /// exactly as assigned.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string protectedAppWizardSourceFolder {
            get {
                return _appSettings.ProtectedAppWizardSourceFolder;
            }
            set {
                _appSettings.ProtectedAppWizardSourceFolder = value;
            }
        }
        
        /// <summary>
        /// QlmApp string; no URI parsing happens here, so an invalid address is stored without
        /// error and is passed on to whatever later reads it.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string lastWrappedDigitalCertificateTimestampUrl {
            get {
                return _appSettings.LastWrappedDigitalCertificateTimestampUrl;
            }
            set {
                _appSettings.LastWrappedDigitalCertificateTimestampUrl = value;
            }
        }
        
        /// <summary>
        /// QlmApp string rather than an enum, so values other than x86, such as x64, and also
        /// misspellings are all stored unchecked.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("x86")]
        public string lastWrappedBitness {
            get {
                return _appSettings.LastWrappedBitness;
            }
            set {
                _appSettings.LastWrappedBitness = value;
            }
        }
        
        /// <summary>
        /// Unlike its neighbours it carries no settings attributes, so reflection that looks for
        /// UserScopedSettingAttribute or DefaultSettingValueAttribute will not find it; reads and
        /// writes still go to QlmApp.
        /// </summary>
        public string signToolPath {
            get {
                return _appSettings.SignToolPath;
            }
            set {
                _appSettings.SignToolPath = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool returned as stored, with no side effects on set.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool enableClientLanguageDetection {
            get {
                return _appSettings.EnableClientLanguageDetection;
            }
            set {
                _appSettings.EnableClientLanguageDetection = value;
            }
        }
        
        /// <summary>
        /// QlmApp bool; this class enforces nothing from it and only stores the flag for other code
        /// to read.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool preventUserAccountsForMsAccess {
            get {
                return _appSettings.PreventUserAccountsForMsAccess;
            }
            set {
                _appSettings.PreventUserAccountsForMsAccess = value;
            }
        }
        
        /// <summary>
        /// Backed by QlmWeb while most properties in this class use QlmApp, so code that works on
        /// the app section object directly will not see this flag.
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Added to support .NET serialization of user settings.")]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool showNoneUserGroupInUserAccounts {
            get {
                return _webSettings.ShowNoneUserGroupInUserAccounts;
            }
            set {
                _webSettings.ShowNoneUserGroupInUserAccounts = value;
            }
        }
        
        /// <summary>
        /// Delegates entirely to QlmJsonSettingsManager.Instance; values assigned through the
        /// setters are handed to the manager for persisting, as far as this class is concerned,
        /// only when this is called.
        /// </summary>
        public void Save() => QlmJsonSettingsManager.Instance.Save();
        
        /// <summary>
        /// Delegates to the manager; because the section accessors re-fetch on every use, values
        /// read after it returns come from whatever the manager then holds.
        /// </summary>
        public void Reload() => QlmJsonSettingsManager.Instance.Reload();
        
        public void Upgrade() {
        }
    }
}
