/*
 * Holds the desktop application's saved preferences as one flat object: startup wizard choices,
 * web service profile, logging switches, proxy details, theme and skin names, key generation
 * options, analytics and trial-usage filters, and paths used when wrapping and signing
 * applications. Each value is a private field with a default initializer behind a get/set property
 * that stores whatever is assigned, with no checks or side effects. Because the defaults live in
 * field initializers, a new instance starts fully populated, and a caller or serializer that
 * assigns only some properties leaves the rest at those defaults. Several choices are kept as raw
 * int codes whose meaning is given only by the comments beside them.
 */
using System;
using System.Data.Common;

namespace QlmUtils
{
    /// <summary>
    /// JSON Settings object
    /// </summary>
    public class QlmAppJsonSettings
    {
        //show the startup wizard on the next startup
        bool _ShowStartupWizard = true;
        /// <summary>
        /// Defaults to true, so a freshly constructed object asks for the wizard; nothing in this
        /// class sets it back once a caller assigns false.
        /// </summary>
        public bool ShowStartupWizard
        {
            get { return _ShowStartupWizard; }
            set { _ShowStartupWizard = value; }
        }

        //Define licensing model based on wizard -- 0 = Per User (Authentication), 1 = Named User, 2 = Product Key (Activation)
        int _StartupWizardLicenseModel = 1;
        /// <summary>
        /// Stored as a raw int with default 1; the setter keeps any number, so a code outside the
        /// three listed ones is accepted here and has to be handled by whoever reads it.
        /// </summary>
        public int StartupWizardLicenseModel
        {
            get { return _StartupWizardLicenseModel; }
            set { _StartupWizardLicenseModel = value; }
        }

        //license key
        string _LicenseKey = string.Empty;
        /// <summary>
        /// Starts as an empty string rather than null, but the setter takes null as well, so
        /// readers cannot count on a non-null key after an assignment.
        /// </summary>
        public string LicenseKey
        {
            get { return _LicenseKey; }
            set { _LicenseKey = value; }
        }

        //Define language as defined in the wizard -- 0 = English, 1 = Chinese (Simplified), 2 = Japanese, 3 = French
        int _StartupWizardLanguage = 1;
        /// <summary>
        /// Another raw int code with default 1; the setter does not check it against the listed
        /// languages.
        /// </summary>
        public int StartupWizardLanguage
        {
            get { return _StartupWizardLanguage; }
            set { _StartupWizardLanguage = value; }
        }

        //Numeric field to store the data source selected in Startup wizard -- 0 = Access (.accdb), 1 = SQL Server, 2 = WebService (Enterprise)
        int _StartupWizardAppType = 1;
        /// <summary>
        /// Exposed as StarupWizardAppType while the field is _StartupWizardAppType; a serializer
        /// that maps by property name uses the property's spelling as the key, so renaming the
        /// property would stop previously saved values from being read back.
        /// </summary>
        public int StarupWizardAppType
        {
            get { return _StartupWizardAppType; }
            set { _StartupWizardAppType = value; }
        }

        //store name of the last selected webservice profile
        string _WebServiceProfile = "QLM/WebService/Default-LAN-Windows";
        /// <summary>
        /// Only a profile name held as text; nothing here checks that a profile with this name
        /// exists.
        /// </summary>
        public string WebServiceProfile
        {
            get { return _WebServiceProfile; }
            set { _WebServiceProfile = value; }
        }


        string _MainWindowGeometry = String.Empty;
        /// <summary>
        /// Free-form string with no structure imposed here; it stays empty until something stores a
        /// value.
        /// </summary>
        public string MainWindowGeometry{
            get { return _MainWindowGeometry; }
            set { _MainWindowGeometry = value; }
        }

        //Log file name
        string _LogFilename = String.Empty;
        /// <summary>
        /// Empty by default; an empty name is a valid stored value, so a reader must decide what to
        /// do when it is blank.
        /// </summary>
        public string LogFilename
        {
            get { return _LogFilename; }
            set { _LogFilename = value; }
        }

        bool _ConnectToWSAtStartup = true;
        public bool ConnectToWSAtStartup
        {
            get { return _ConnectToWSAtStartup; }
            set { _ConnectToWSAtStartup = value; }
        }

        bool _LogToFile = false;
        /// <summary>
        /// With LogToFile false and LogToEventLog true by default, a new object selects event-log
        /// output and not file output.
        /// </summary>
        public bool LogToFile
        {
            get { return _LogToFile; }
            set { _LogToFile = value; }
        }

        /// <summary>
        /// The default 1121 is kept as given; the int is not range-checked, so zero or negative
        /// sizes are accepted by the setter.
        /// </summary>
        int _LogMaxSize = 1121;
        public int LogMaxSize
        {
            get { return _LogMaxSize; }
            set { _LogMaxSize = value; }
        }

        bool _LogClearLogFile = false;
        public bool LogClearLogFile
        {
            get { return _LogClearLogFile; }
            set { _LogClearLogFile = value; }
        }

        bool _LogToEventLog = true;
        public bool LogToEventLog
        {
            get { return _LogToEventLog; }
            set { _LogToEventLog = value; }
        }

        bool _LogErrors = true;
        /// <summary>
        /// Of the three level switches, errors and warnings default on and information defaults
        /// off; each is an independent flag with no rule tying them together.
        /// </summary>
        public bool LogErrors
        {
            get { return _LogErrors; }
            set { _LogErrors = value; }
        }

        bool _LogWarnings = true;
        public bool LogWarnings
        {
            get { return _LogWarnings; }
            set { _LogWarnings = value; }
        }

        bool _LogInformation = false;
        public bool LogInformation
        {
            get { return _LogInformation; }
            set { _LogInformation = value; }
        }

        bool _UseProxy = false;
        /// <summary>
        /// UseProxy and UseProxyHost are separate flags, both false by default, while the user,
        /// domain, password, host and port fields default to empty strings; nothing here requires a
        /// flag to be set before its fields are filled.
        /// </summary>
        public bool UseProxy
        {
            get { return _UseProxy; }
            set { _UseProxy = value; }
        }

        string _ProxyUser = String.Empty;
        public string ProxyUser
        {
            get { return _ProxyUser; }
            set { _ProxyUser = value; }
        }

        string _ProxyDomain = String.Empty;
        public string ProxyDomain
        {
            get { return _ProxyDomain; }
            set { _ProxyDomain = value; }
        }

        string _ProxyPwd = String.Empty;
        public string ProxyPwd
        {
            get { return _ProxyPwd; }
            set { _ProxyPwd = value; }
        }

        bool _UseProxyHost = false;
        public bool UseProxyHost
        {
            get { return _UseProxyHost; }
            set { _UseProxyHost = value; }
        }

        string _ProxyHost = String.Empty;
        public string ProxyHost
        {
            get { return _ProxyHost; }
            set { _ProxyHost = value; }
        }

        string _ProxyPort = String.Empty;
        /// <summary>
        /// The port is kept as a string, not an int, so any text is accepted; a reader has to parse
        /// it and cope with an empty or non-numeric value.
        /// </summary>
        public string ProxyPort
        {
            get { return _ProxyPort; }
            set { _ProxyPort = value; }
        }

        string _ColorTheme = LightThemes.BlueOrange;
        /// <summary>
        /// This default and the other theme, font and skin defaults below are read from LightThemes
        /// and ColorPalettes static members when the object is constructed, and each instance keeps
        /// its own copy in its field.
        /// </summary>
        public string ColorTheme
        {
            get { return _ColorTheme; }
            set { _ColorTheme = value; }
        }

        string _ColorPalette = ColorPalettes.Harp.ColorPaletteName;
        public string ColorPalette
        {
            get { return _ColorPalette; }
            set { _ColorPalette = value; }
        }

        bool _ColorThemeSelected = false;
        /// <summary>
        /// Independent of ColorTheme, which already holds a default name while this flag stays
        /// false until something assigns it.
        /// </summary>
        public bool ColorThemeSelected
        {
            get { return _ColorThemeSelected; }
            set { _ColorThemeSelected = value; }
        }

        string _SystemFont = LightThemes.SystemFont;
        public string SystemFont
        {
            get { return _SystemFont; }
            set { _SystemFont = value; }
        }

        string _NavBarSkin = LightThemes.StandardNavBarSkin;
        public string NavBarSkin
        {
            get { return _NavBarSkin; }
            set { _NavBarSkin = value; }
        }

        string _RibbonSkin = LightThemes.StandardNavBarSkin;
        public string RibbonSkin
        {
            get { return _RibbonSkin; }
            set { _RibbonSkin = value; }
        }

        bool _EnableMultiByte = false;
        public bool EnableMultiByte
        {
            get { return _EnableMultiByte; }
            set { _EnableMultiByte = value; }
        }

        bool _AllowEditEncryptionKeys = false;
        public bool AllowEditEncryptionKeys
        {
            get { return _AllowEditEncryptionKeys; }
            set { _AllowEditEncryptionKeys = value; }
        }

        //RSA bit-length
        int _RsaBitStrength = 1120;
        /// <summary>
        /// The default 1120 is stored as given; the setter accepts any int without a check.
        /// </summary>
        public int RsaBitStrength
        {
            get { return _RsaBitStrength; }
            set { _RsaBitStrength = value; }
        }

        //Show the assembly code generator warning
        bool _ShowCodeGeneratorWarning = true;
        public bool ShowCodeGeneratorWarning
        {
            get { return _ShowCodeGeneratorWarning; }
            set { _ShowCodeGeneratorWarning = value; }
        }

        //Release Notes Format -- 0 = HTML, 1 = Rich Text
        int _ReleaseNotesFormat = 1;
        /// <summary>
        /// Raw int code with default 1, not checked against the two listed formats.
        /// </summary>
        public int ReleaseNotesFormat
        {
            get { return _ReleaseNotesFormat; }
            set { _ReleaseNotesFormat = value; }
        }

        //Show the assembly code generator/generate keys warning
        bool _ShowGenerateKeysTab = false;
        /// <summary>
        /// ShowGenerateKeysTab and DoNotShowGenerateKeysWarning both default to false and are
        /// separate flags; changing one does not change the other.
        /// </summary>
        public bool ShowGenerateKeysTab
        {
            get { return _ShowGenerateKeysTab; }
            set { _ShowGenerateKeysTab = value; }
        }

        //Do not show the assembly code generator warning
        bool _DoNotShowGenerateKeysWarning = false;
        public bool DoNotShowGenerateKeysWarning
        {
            get { return _DoNotShowGenerateKeysWarning; }
            set { _DoNotShowGenerateKeysWarning = value; }
        }

        bool _EnableVisualStudioIntegration = true;
        public bool EnableVisualStudioIntegration
        {
            get { return _EnableVisualStudioIntegration; }
            set { _EnableVisualStudioIntegration = value; }
        }

        //Last number of days selected in the Analytics tab
        int _AnalyticsLastDayFilter = -1;
        /// <summary>
        /// Starts at -1 alongside AnalyticsLastDateFieldFilter set to "All" and
        /// AnalyticsLastLicenseModel set to "Activation+Named User"; all three are stored exactly
        /// as assigned.
        /// </summary>
        public int AnalyticsLastDayFilter
        {
            get { return _AnalyticsLastDayFilter; }
            set { _AnalyticsLastDayFilter = value; }
        }

        string _AnalyticsLastDateFieldFilter = "All";
        public string AnalyticsLastDateFieldFilter
        {
            get { return _AnalyticsLastDateFieldFilter; }
            set { _AnalyticsLastDateFieldFilter = value; }
        }

        string _AnalyticsLastLicenseModel = "Activation+Named User";
        public string AnalyticsLastLicenseModel
        {
            get { return _AnalyticsLastLicenseModel; }
            set { _AnalyticsLastLicenseModel = value; }
        }

        DateTime? _AnalyticsCustomDateFilterFrom = null;
        /// <summary>
        /// From and To are nullable and start null; no check keeps From before To, so either may be
        /// set alone or in any order.
        /// </summary>
        public DateTime? AnalyticsCustomDateFilterFrom
        {
            get { return _AnalyticsCustomDateFilterFrom; }
            set { _AnalyticsCustomDateFilterFrom = value; }
        }

        DateTime? _AnalyticsCustomDateFilterTo = null;
        public DateTime? AnalyticsCustomDateFilterTo
        {
            get { return _AnalyticsCustomDateFilterTo; }
            set { _AnalyticsCustomDateFilterTo = value; }
        }

        int _AnalyticsStartupTabPage = 0;
        /// <summary>
        /// Int default 0 with no range check against the number of pages.
        /// </summary>
        public int AnalyticsStartupTabPage
        {
            get { return _AnalyticsStartupTabPage; }
            set { _AnalyticsStartupTabPage = value; }
        }

        //Last number of days selected in the Trial Usage tab
        int _TrialAnalyticsLastDayFilter = -1;
        /// <summary>
        /// The trial-usage filters mirror the analytics ones, with -1 and "All" as defaults, plus a
        /// product filter that starts empty.
        /// </summary>
        public int TrialAnalyticsLastDayFilter
        {
            get { return _TrialAnalyticsLastDayFilter; }
            set { _TrialAnalyticsLastDayFilter = value; }
        }

        string _TrialAnalyticsLastDateFieldFilter = "All";
        public string TrialAnalyticsLastDateFieldFilter
        {
            get { return _TrialAnalyticsLastDateFieldFilter; }
            set { _TrialAnalyticsLastDateFieldFilter = value; }
        }


        string _TrialAnalyticsProductFilter = string.Empty;
        public string TrialAnalyticsProductFilter
        {
            get { return _TrialAnalyticsProductFilter; }
            set { _TrialAnalyticsProductFilter = value; }
        }

        //default folder of the last wrapped application file
        string _LastWrappedAppFile = string.Empty;
        /// <summary>
        /// These wrap and sign path fields all start empty and are plain strings; nothing here
        /// checks that a file or folder exists.
        /// </summary>
        public string LastWrappedAppFile
        {
            get { return _LastWrappedAppFile; }
            set { _LastWrappedAppFile = value; }
        }

        string _LastWrappedAppIconFile = String.Empty;
        public string LastWrappedAppIconFile
        {
            get { return _LastWrappedAppIconFile; }
            set { _LastWrappedAppIconFile = value; }
        }

        //default folder of the last wrapped application digital certificate file
        string _LastWrappedDigitalCertificate = String.Empty;
        public string LastWrappedDigitalCertificate
        {
            get { return _LastWrappedDigitalCertificate; }
            set { _LastWrappedDigitalCertificate = value; }
        }

        string _ProtectedAppWizardTargetFolder = string.Empty;
        public string ProtectedAppWizardTargetFolder
        {
            get { return _ProtectedAppWizardTargetFolder; }
            set { _ProtectedAppWizardTargetFolder = value; }
        }

        string _ProtectedAppWizardSourceFolder = string.Empty;
        public string ProtectedAppWizardSourceFolder
        {
            get { return _ProtectedAppWizardSourceFolder; }
            set { _ProtectedAppWizardSourceFolder = value; }
        }

        string _LastWrappedDigitalCertificateTimestampUrl = String.Empty;
        public string LastWrappedDigitalCertificateTimestampUrl
        {
            get { return _LastWrappedDigitalCertificateTimestampUrl; }
            set { _LastWrappedDigitalCertificateTimestampUrl = value; }
        }

        string _LastWrappedBitness = LightThemes.Any;
        /// <summary>
        /// Default read from LightThemes.Any at construction, like the theme fields above.
        /// </summary>
        public string LastWrappedBitness
        {
            get { return _LastWrappedBitness; }
            set { _LastWrappedBitness = value; }
        }

        string _SignToolPath = String.Empty;
        public string SignToolPath
        {
            get { return _SignToolPath; }
            set { _SignToolPath = value; }
        }

        bool _PreventUserAccountsForMsAccess = true;
        /// <summary>
        /// Defaults to true; like the other flags it is stored as assigned.
        /// </summary>
        public bool PreventUserAccountsForMsAccess
        {
            get { return _PreventUserAccountsForMsAccess; }
            set { _PreventUserAccountsForMsAccess = value; }
        }

        int _SplitterVerticalWizardPreviewPosition = 1183;
        /// <summary>
        /// The default 1183 is stored as given; the setter does not clamp it to any window size.
        /// </summary>
        public int SplitterVerticalWizardPreviewPosition
        {
            get { return _SplitterVerticalWizardPreviewPosition; }
            set { _SplitterVerticalWizardPreviewPosition = value; }
        }

        bool _EnableClientLanguageDetection = true;
        public bool EnableClientLanguageDetection
        {
            get { return _EnableClientLanguageDetection; }
            set { _EnableClientLanguageDetection = value; }
        }


    }
}
