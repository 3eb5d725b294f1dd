using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.ComponentModel;

using Microsoft.Win32;

using IsUtils;

using QLM.Internal;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Static application state shared by the rest of the program: Initialize fills the IsApp
    /// globals and loads the options, CheckLicenseEx sets the license status and feature flags, and
    /// the remaining helpers encrypt request data, parse server replies, push proxy settings into
    /// the license library and repair the user configuration file. Every QlmLicense call here
    /// passes GetApplicationDataFolder() as its first argument.
    /// </summary>
    public class QlmApp : IsApp
    {
        //********** [Constants] **********************************
        private const string CLASS_NAME = "QlmApp";

        public const string IS_APP_FILENAME = "products.xml";

        /// <summary>
        /// Image indexes that the parse methods write next to each message; ParseResults1 uses -1
        /// to mean that no image is shown, and the OutputStatus list overload writes the literal
        /// values 0 and 2 for IMG_OK and IMG_ERROR.
        /// </summary>
        public const int IMG_OK = 0; // successful
        public const int IMG_WARNING = 1; // partially successful
        public const int IMG_ERROR = 2; // failed

        public const string SYSTRAY_EXE_NAME = "GarmeFen.exe";
        public const string QLM_AGENT_SERVICE = "QlmAgentSvcNetCore";

        /// <summary>
        /// Feature bits are powers of two and go to QlmLicense.HasTrait in CheckLicenseEx; that
        /// method tests only PRO, ENT and DOC, and an ENT license also turns on qlmProEnabled.
        /// </summary>
        public const int FEATURE_QLM_PRO = 1;
        public const int FEATURE_QLM_ENT = 2;
        public const int FEATURE_QLM_DOC = 4;
        public const int FEATURE_QLM_SDK = 8;

        /// <summary>
        /// IsDemoLicenseServer(string) compares a URL against this table case-insensitively, and
        /// also accepts any URL whose lower-case form contains DEMO_URL_PREFIX, so a demo host not
        /// listed here can still match.
        /// </summary>
        private const string DEMO_URL_NETCORE = "https://demo-host.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const string DEMO_URL_V6 = "http://vendor-host.example/qlmdemov6/qlmservice.asmx";
        private const string DEMO_URL_V8 = "http://vendor-host.example/qlmdemov8/qlmservice.asmx";
        private const string DEMO_URL_V9 = "http://vendor-host.example/qlmdemov9/qlmservice.asmx";
        private const string DEMO_URL_V10 = "http://vendor-host.example/qlmdemov10/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V10_SSL = "https://vendor-host.example/qlmdemov10/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V11 = "https://vendor-host.example/qlmdemov11/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V12 = "https://vendor-host.example/qlmdemov12/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V14 = "https://vendor-host.example/qlmdemov14/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V14_ALT = "https://demo-host.example/qlmdemov14/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V15 = "https://demo-host.example/qlmdemov15/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V16 = "https://demo-host.example/qlmdemov16/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V17 = "https://demo-host.example/qlmdemov17/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_V18 = "https://demo-host.example/qlmdemov18/QlmLicenseServer/qlmservice.asmx";
        private const string DEMO_URL_NETCORE_ALT = "https://demo-host.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const string DEMO_URL_PREFIX = "https://qlmdemo";
        private const string DEMO_PORTAL_URL = "https://vendor-host.example/portal/QlmPortalNetCore/QlmPortal";

        //********** [Static Variables] ***************************
        private static string m_szProductsFile = String.Empty;
        /// <summary>
        /// Returned as it is by GetDoc; it starts null.
        /// </summary>
        private static System.Xml.XmlDocument m_productsDoc = null;

        /// <summary>
        /// Created and loaded from the registry in Initialize; GetQlmWebServiceUrl reads it
        /// directly, so Initialize must run before that call.
        /// </summary>
        public static QlmOptions qlmOptions;
        /// <summary>
        /// Created once, when the type is first initialised, by SingletonHolder079.Create().
        /// </summary>
        public static QlmProductMgr productMgr = SingletonHolder079.Create();

        /// <summary>
        /// Feature flags written only by the success branch of CheckLicenseEx; a failed check
        /// leaves them at the values of the last successful check, or false if none has passed.
        /// </summary>
        public static bool qlmProEnabled = false;
        public static bool qlmEntEnabled = false;
        public static bool qlmDocProtectionEnabled = false;
        public static bool qlmExpressEnabled = false;

        /// <summary>
        /// Backing field for the lazy LicenseCheck property; null means the next read creates it.
        /// </summary>
        private static QLM.Internal.LicenseCheck m_licenseCheck = null;

        /// <summary>
        /// Chooses the branch in the two-argument EncryptData; it starts false and has no setter,
        /// so that overload takes the UrlEncryptV0 path unless this class changes the field.
        /// </summary>
        private static bool m_bNewEncryption = false;
        private static bool m_bUseClientCulture = false;
        private static bool m_bEnableMultiByte = true;

        /// <summary>
        /// Public dashboard settings with defaults of 10, 10 and 5 that other code may overwrite.
        /// </summary>
        public static int dashboardRecentOrders = 10;
        public static int dashboardUpcomingRenewals = 10;
        public static int activeCustomerThreshold = 5;

        /// <summary>
        /// Default engine version read from a resource string once, at type initialisation;
        /// DefaultEngineVersion can replace it.
        /// </summary>
        private static string m_szDefaultEngineVersion = ResourceStrings.GetMessage(171670);

        /// <summary>
        /// Theme name lists read by ThemeDarkness in the order dark, medium, light; names are
        /// compared case-insensitively, and only the medium list can produce EThemeDarkness.Medium.
        /// </summary>
        private static string[] m_darkThemes = new string[] { ResourceStrings.GetMessage(171636) };
        private static string[] m_mediumThemes = new string[] { ResourceStrings.GetMessage(170178),
            ResourceStrings.GetMessage(170195), ResourceStrings.GetMessage(170230) };
        private static string[] m_lightThemes = new string[] { ResourceStrings.GetMessage(167980) };

        /// <summary>
        /// Event severities use separate bit values (1, 2, 4, 8), so they can be combined as a
        /// mask.
        /// </summary>
        public enum EventType : int
        {
            Error       = 0x0001,
            Warning     = 0x0002,
            Information = 0x0004,
            Verbose     = 0x0008,
        }

        /// <summary>
        /// Pairs one message with one IMG_* image index; the List overload of ParseResults returns
        /// its results as a list of these.
        /// </summary>
        public class OutputStatus
        {
            public string message;
            public int imageIndex;

            public OutputStatus(string message, int imageIndex)
            {
                this.message = message;
                this.imageIndex = imageIndex;
            }
        }

        //********** [Properties] *********************************
        public static string ProductsFile
        {
            get
            {
                return m_szProductsFile;
            }
            set
            {
                m_szProductsFile = value;
            }
        }

        public static bool UseClientCulture
        {
            get
            {
                return m_bUseClientCulture;
            }
            set
            {
                m_bUseClientCulture = value;
            }
        }

        public static string DefaultEngineVersion
        {
            get
            {
                return m_szDefaultEngineVersion;
            }
            set
            {
                m_szDefaultEngineVersion = value;
            }
        }

        public static bool EnableMultiByte
        {
            get
            {
                return m_bEnableMultiByte;
            }
            set
            {
                m_bEnableMultiByte = value;
            }
        }

        /// <summary>
        /// Lazy accessor: the first read creates the object with CreateObject(true, false, true)
        /// and later reads return the same instance; setting it to null makes the next read create
        /// a new one.
        /// </summary>
        public static QLM.Internal.LicenseCheck LicenseCheck
        {
            get
            {
                if (m_licenseCheck == null)
                {
                    m_licenseCheck = QLM.Internal.LicenseCheck.CreateObject(true, false, true);
                }
                return m_licenseCheck;
            }
            set
            {
                m_licenseCheck = value;
            }
        }

        //********** Functions ************************************
        //********** [Initialize] *********************************
#region [Initialize]
        public static bool Initialize(int logLevel, ref string errorMsg)
        {
            // Cleared first so that a caller sees an empty message when Initialize succeeds.
            errorMsg = String.Empty;
            bool bRetVal = false;

            try
            {
                // Initialize Application varibles
                IsUtils.IsApp.PRODUCT_NAME = "ZenvoTor";
                // Initialize writes process-wide IsApp fields that later calls read: PRODUCT_NAME
                // with MANUFACTURER_NAME forms the registry path and the app data folder, and
                // PRODUCT_ID with the version numbers goes to the update check.
                IsApp.PRODUCT_ID = 3;

                // Get Version from Project File
                IsApp.MAJOR_VERSION = QlmApp_MajorVersion.Get();
                IsApp.MINOR_VERSION = QlmApp_MinorVersion.Get();

                // SOFTWARE_VERSION is later parsed by new System.Version in both CheckForUpdates
                // overloads, so this format must produce a string that Version accepts, such as
                // "17.0" from major 17 and minor 0; otherwise those calls throw and return false.
                IsApp.SOFTWARE_VERSION = String.Format(ResourceStrings.GetMessage(149821),
                    IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION);

                IsApp.LOG_FILE = "ZenvoTor";
                IsApp.EXE_NAME = ResourceStrings.GetMessage(156675);
                IsApp.HELP_FILE = "QlmWinAdmin.chm";
                IsApp.EVENT_LOG_SOURCE = "ZenvoTor";

                // Open/Create Application Event Log
                IsApp.m_evtLog = IsEventLog.CreateObject(
                    IsApp.LOG_FILE, IsApp.EVENT_LOG_SOURCE, logLevel);

                // Logging is enabled as soon as the log exists; the catch block logs only when
                // m_evtLog is non-null, so a failure before this point produces an error message
                // but no log entry.
                IsEventLog.SetEnabled(IsApp.m_evtLog, true );

                // Whatever this call returns is replaced by true below once the options load, so
                // Initialize returns false only when an exception is thrown.
                bRetVal = SingletonHolder011.Initialize();

                // Options are created and then loaded from the registry in that order;
                // GetQlmWebServiceUrl reads the "LastURL" value loaded here.
                QlmApp.qlmOptions = QlmOptions.CreateObject();
                QlmApp.qlmOptions.LoadFromRegistry();

                bRetVal = true;
            }
            catch (Exception excA)
            {
                // The returned message holds the method name, the exception text and the stack
                // trace, and the same text goes to the event log under category "Config".
                errorMsg = String.Format("QlmApp::Initialize\n{0}\n{1}", IsError.GetMessage(excA), IsError.GetStackTrace(excA));
                if (IsApp.m_evtLog != null)
                {
                    IsEventLog.AddError(IsApp.m_evtLog,
                        excA, errorMsg, 65, "Config");
                }
            }
            return bRetVal;
        }
#endregion [Initialize]

#region [Registry Info Functions]

        /// <summary>
        /// Writes both keys to the HKEY_LOCAL_MACHINE path, creating the key if it is missing, and
        /// then to the HKEY_CURRENT_USER path only if that key already exists. The result is true
        /// when either registry write succeeds. Each block catches its own exception, so a failure
        /// to write the machine key (for example, without administrator rights) still lets the user
        /// key be tried.
        /// </summary>
        public static bool RegisterLicense(string activationKey, string computerKey)
        {
            RegistryKey registryKey;
            RegistryKey rootKey;
            string s;
            bool bSaved = false;

            rootKey = Registry.LocalMachine;
            // The path is a resource-string root followed by the manufacturer and product names,
            // so Initialize must have set PRODUCT_NAME before this runs.
            s = Path.Combine(ResourceStrings.GetMessage(157185), IsApp.MANUFACTURER_NAME);
            s = Path.Combine(s, IsApp.PRODUCT_NAME);

            try
            {
                registryKey = rootKey.OpenSubKey(s, true);
                if (registryKey == null)
                {
                    registryKey = rootKey.CreateSubKey(s);
                }
                if (registryKey != null)
                {
                    registryKey.SetValue(IsApp.ACTIVATIONKEY, activationKey);
                    registryKey.SetValue(IsApp.LICENSEKEY, computerKey);
                    bSaved = true;
                }
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA,
                    String.Format(ResourceStrings.GetMessage(157202), computerKey),
                    85, ResourceStrings.GetMessage(157232));
            }

            try
            {
                // Opened for writing but never created here, so a user with no existing key gets
                // only the machine-wide copy.
                registryKey = Registry.CurrentUser.OpenSubKey(s, true);
                if (registryKey != null)
                {
                    registryKey.SetValue(IsApp.ACTIVATIONKEY, activationKey);
                    registryKey.SetValue(IsApp.LICENSEKEY, computerKey);
                    bSaved = true;
                }
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA,
                    String.Format(ResourceStrings.GetMessage(157202), computerKey),
                    90, ResourceStrings.GetMessage(157232));
            }

            // The in-memory IsApp copies and the license library store are updated even when both
            // registry writes failed, so the return value describes only the registry.
            IsApp.appActivationKey = activationKey;
            IsApp.appLicenseKey = computerKey;

            QlmLicense.SetActivationKey(QlmApp.GetApplicationDataFolder(), activationKey);
            QlmLicense.SetKey(QlmApp.GetApplicationDataFolder(), computerKey);

            return bSaved;
        }

        /// <summary>
        /// Reads HKEY_CURRENT_USER first and HKEY_LOCAL_MACHINE second, and any value found in the
        /// machine key overwrites the user value: if the user key holds license key A and the
        /// machine key holds B, computerKey comes back as B. The result is true when at least one
        /// of the four reads finds a value.
        /// </summary>
        public static bool GetRegisteredLicense(out string activationKey, out string computerKey)
        {
            RegistryKey registryKey;
            RegistryKey rootKey;
            string s;
            object obj;
            bool bLoaded = false;

            // Both outputs start as empty strings, so a missing value returns "" rather than null.
            computerKey = String.Empty;
            activationKey = String.Empty;
            obj = null;
            rootKey = Registry.CurrentUser;
            s = Path.Combine(ResourceStrings.GetMessage(157315), IsApp.MANUFACTURER_NAME);
            s = Path.Combine(s, IsApp.PRODUCT_NAME);

            try
            {
                registryKey = rootKey.OpenSubKey(s);
                if (registryKey != null)
                {
                    obj = registryKey.GetValue(IsApp.LICENSEKEY);
                    // Each value is read independently, so a key holding only the activation key
                    // still returns true with computerKey left empty.
                    if (obj != null)
                    {
                        computerKey = obj.ToString();
                        bLoaded = true;
                    }

                    obj = registryKey.GetValue(IsApp.ACTIVATIONKEY);
                    if (obj != null)
                    {
                        activationKey = obj.ToString();
                        bLoaded = true;
                    }
                }
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA,
                    String.Format(ResourceStrings.GetMessage(157428)),
                    95, ResourceStrings.GetMessage(158097));
            }

            try
            {
                // An exception here is reported and swallowed; values already read from the user
                // key are kept.
                registryKey = Registry.LocalMachine.OpenSubKey(s);
                if (registryKey != null)
                {
                    obj = registryKey.GetValue(IsApp.LICENSEKEY);
                    if (obj != null)
                    {
                        computerKey = obj.ToString();
                        bLoaded = true;
                    }

                    obj = registryKey.GetValue(IsApp.ACTIVATIONKEY);
                    if (obj != null)
                    {
                        activationKey = obj.ToString();
                        bLoaded = true;
                    }
                }
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA,
                    String.Format(ResourceStrings.GetMessage(158384)),
                    100, ResourceStrings.GetMessage(158097));
            }

            return bLoaded;
        }
#endregion [Registry Info Functions]

#region [Common Functions]

        public static string GetApplicationDataFolder()
        {
            // The combined string is the first argument of every QlmLicense call in this class, so
            // those calls share license state through it; it is rebuilt on each call from the
            // current manufacturer and product names.
            return Path.Combine(Path.Combine(
                Environment.SpecialFolder.ApplicationData.ToString(),
                IsApp.MANUFACTURER_NAME), IsApp.PRODUCT_NAME);
        }

        public static System.Xml.XmlDocument GetDoc()
        {
            // Returns the shared products document itself; callers that change it change it for
            // every other user.
            return m_productsDoc;
        }
#endregion [Common Functions]

#region [License Functions]

        public static bool CheckLicenseEx(ref string licenseKey, string strComputerID,
            ref string strMac, ref QlmLicenseLib.ELicenseType eType, ref string strMsg)
        {
            bool bRetVal = false;

            try
            {
                // Status is reset to Invalid first, so the early return and the exception path
                // both leave an invalid status.
                IsApp.m_eLicenseStatus = ELicenseState.LicenseInvalid;
                // Only when the library holds no license key is the caller's licenseKey stored,
                // and it is stored as the activation key.
                if (String.IsNullOrEmpty(QlmLicense.GetLicenseKey(QlmApp.GetApplicationDataFolder())))
                    QlmLicense.SetActivationKey(QlmApp.GetApplicationDataFolder(), licenseKey);

                // The current key is loaded before the Failed check and loaded again after the
                // check and at the end, so SingletonHolder017 always sees the key the library
                // holds at that moment.
                SingletonHolder017.Load(QlmLicense.GetLicenseKey(QlmApp.GetApplicationDataFolder()));
                // This early return skips updating licenseEvaluationMessage, so that message keeps
                // its earlier text.
                if (SingletonHolder018.Failed(QlmLicense.GetLicenseKey(QlmApp.GetApplicationDataFolder())))
                {
                    IsUtils.IsMisc.DebuggerBreakString("CheckLicenseEx \n\nUnable to GetVersionData() from local Registry\n\n" +
                            "Please verify that ZenvoTor is installed\non this server.",
                            80, ResourceStrings.GetMessage(136403));

                    return false;
                }

                bool bEvaluationUsed = false;
                // Set on the app data folder immediately before the library check runs.
                SingletonHolder019.Set(QlmApp.GetApplicationDataFolder(), true);

                // The library fills bEvaluationUsed and strMsg; strMsg is copied to
                // IsApp.licenseEvaluationMessage after both branches.
                if (QlmLicense.CheckLicenseEx(QlmApp.GetApplicationDataFolder(),
                    ref bEvaluationUsed, ref strMsg))
                {
                    SingletonHolder022.Apply(SingletonHolder021.Get(QlmApp.GetApplicationDataFolder()));
                    SingletonHolder017.Load(QlmLicense.GetLicenseKey(QlmApp.GetApplicationDataFolder()));

                    // Order matters: an evaluation license gives LicenseEvalOK even when
                    // bEvaluationUsed is true, and only a non-evaluation license with
                    // bEvaluationUsed gives LicenseNeedsActivation.
                    if (QlmLicense.IsEvaluationLicense(QlmApp.GetApplicationDataFolder()))
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseEvalOK;
                    }
                    else if (bEvaluationUsed == true)
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseNeedsActivation;
                    }
                    else
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseOK;
                    }
                    bRetVal = true;

                    // The ref parameter is overwritten with the key the library now holds, which
                    // can differ from the key the caller passed in.
                    licenseKey = QlmLicense.GetLicenseKey(QlmApp.GetApplicationDataFolder());

                    // An ENT trait also turns on Pro, so an enterprise-only license gives Pro
                    // true, Ent true and Express false.
                    qlmProEnabled = QlmLicense.HasTrait(QlmApp.GetApplicationDataFolder(), FEATURE_QLM_PRO) ||
                        QlmLicense.HasTrait(QlmApp.GetApplicationDataFolder(), FEATURE_QLM_ENT);
                    qlmDocProtectionEnabled = QlmLicense.HasTrait(QlmApp.GetApplicationDataFolder(),
                        FEATURE_QLM_DOC);
                    qlmEntEnabled = QlmLicense.HasTrait(QlmApp.GetApplicationDataFolder(),
                        FEATURE_QLM_ENT);

                    // Express is true only when none of the three traits is present; for example,
                    // DOC alone gives Pro false, Ent false, Doc true and Express false.
                    qlmExpressEnabled =
                        qlmProEnabled == false &&
                        qlmDocProtectionEnabled == false &&
                        qlmEntEnabled == false;
                }
                else
                {
                    // Failure reasons are tested in a fixed priority: empty license info, then
                    // expired evaluation (or SingletonHolder026.Check), then bit 1024 in the
                    // status code, then the offline-days server error, with Invalid as the
                    // fallback. The first match wins.
                    if (QlmLicense.IsLicenseInfoEmpty(QlmApp.GetApplicationDataFolder()))
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseNotSet;
                    }
                    else if ((QlmLicense.IsEvaluationLicense(QlmApp.GetApplicationDataFolder()) ||
                              SingletonHolder026.Check(QlmApp.GetApplicationDataFolder())) &&
                             SingletonHolder027.IsExpired(QlmApp.GetApplicationDataFolder()))
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseExpired;
                    }
                    else if (SingletonHolder029.HasFlag(
                        (int)QlmLicense.GetStatusCode(QlmApp.GetApplicationDataFolder()), 1024))
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseExceededAllowedInstances;
                    }
                    else if (SingletonHolder030.GetServerErrorCode(QlmApp.GetApplicationDataFolder()) ==
                        EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded)
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseOffline;
                    }
                    else
                    {
                        IsApp.m_eLicenseStatus = ELicenseState.LicenseInvalid;
                    }
                }

                SingletonHolder017.Load(QlmLicense.GetLicenseKey(QlmApp.GetApplicationDataFolder()));

                IsApp.licenseEvaluationMessage = strMsg;

                // The debug trace records the key, the computer ID, the final status and the
                // library message together.
                IsMisc.DebuggerBreakString(
                    String.Format("CheckLicenseEx\n\n{0}\n{1}\n\nStatus: {2}\n\nResult: {3}\n\n",
                    licenseKey, strComputerID, IsApp.m_eLicenseStatus, strMsg), 5,
                    ResourceStrings.GetMessage(136403));
            }
            catch (Exception excA)
            {
                // On an exception the method returns false and the status keeps whatever was last
                // assigned before the throw.
                IsMisc.DebuggerBreakException(excA, ResourceStrings.GetMessage(136477),
                    35, ResourceStrings.GetMessage(136403));
                bRetVal = false;
            }

            return bRetVal;
        }

        public static bool AnalyticsUpdateLastAccessedDate()
        {
            bool bRetVal = false;

            try
            {
                // The result passes through from the library; an exception is reported and gives
                // false.
                bRetVal = QlmLicense.AnalyticsLastAccessedDateUpdate(QlmApp.GetApplicationDataFolder());
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA, ResourceStrings.GetMessage(137041),
                    35, ResourceStrings.GetMessage(137147));
            }

            return bRetVal;
        }

        public static string GetQlmWebServiceUrl(ref string strErrors)
        {
            // Asks the license library for the service URL, starting from the company URL with the
            // standard service path. If the library returns an empty string, the method falls back
            // to the stored "LastURL" option, which defaults to the company URL plus a resource
            // suffix.
            string defaultUrl = IsApp.COMPANY_URL + "/service/qlmservice.asmx";
            string szUrl = QlmApp.qlmOptions.String_Get("LastURL",
                IsApp.COMPANY_URL + ResourceStrings.GetMessage(137201));
            strErrors = String.Empty;

            string strProxyName = String.Empty;
            string strPassword = String.Empty;
            string strDomain = String.Empty;

            // Proxy credentials go to the library only when proxy use is enabled and a proxy name
            // is set; otherwise all three stay empty.
            if (QlmProxyData.proxyData != null)
            {
                if ((QlmProxyData.proxyData.bUseProxyServer != false) &&
                    (!String.IsNullOrEmpty(QlmProxyData.proxyData.strProxyName)))
                {
                    strProxyName = QlmProxyData.proxyData.strProxyName;
                    strPassword = QlmProxyData.proxyData.strPassword;
                    // The domain/user value is stored base64-encoded and is decoded with
                    // IsApp.ISGUIDE before use.
                    strDomain = StringFunc.DecodeBase64String(QlmProxyData.proxyData.strDomainUsr, IsApp.ISGUIDE);
                }
            }

            string szResult = QlmLicense.GetQlmWebServiceUrl(defaultUrl,
                strProxyName, strDomain, strPassword, ref strErrors);
            if (szResult.Length == 0)
                szResult = szUrl;

            return szResult;
        }

        public static bool CheckForUpdates(ref System.Version thisVersion, ref System.Version lastVersion,
            ref string downloadUrl, ref string notes, ref string error)
        {
            string lastError = default;
            bool bRetVal = false;
            string lastVer = String.Empty;
            error = String.Empty;

            try
            {
                // Version parsing throws on a malformed string, which lands in the catch block and
                // returns false.
                thisVersion = new System.Version(IsApp.SOFTWARE_VERSION);

                lastError = String.Empty;
                SingletonHolder038.Prepare();

                lastVer = QlmLicense.GetLastVersion1(GetApplicationDataFolder(),
                    string.Empty, IsApp.PRODUCT_ID, IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION,
                    ref downloadUrl, ref notes, ref lastError);

                // An empty reply means the lookup failed: lastError becomes the caller's error,
                // lastVersion is set equal to thisVersion, and the comparison below then returns
                // false.
                if (lastVer.Length > 0)
                {
                    lastVersion = new System.Version(lastVer);
                }
                else
                {
                    error = lastError;
                    lastVersion = thisVersion;
                    IsMisc.DebuggerBreakString(
                        "CheckForUpdates [GetLastVersion1] returned:\n" + lastError, 75,
                        ResourceStrings.GetMessage(135921));
                }

                // System.Version compares components numerically, so a current version of 6.2 and
                // a latest version of 6.10 give true, while equal versions give false.
                if (lastVersion > thisVersion)
                    bRetVal = true;
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA,
                    String.Format(ResourceStrings.GetMessage(135963), IsApp.SOFTWARE_VERSION, lastVer),
                    60, ResourceStrings.GetMessage(135921));
                bRetVal = false;
            }

            return bRetVal;
        }

        public static bool CheckForUpdates(string activationKey, string computerKey,
            ref System.Version thisVersion, ref System.Version lastVersion,
            ref string downloadUrl, ref string notes, ref string error)
        {
            string lastError = default;
            QlmLicenseLib.ILicenseInfo licenseInfo = default;
            bool bRetVal = false;
            string lastVer = String.Empty;
            error = String.Empty;

            try
            {
                thisVersion = new System.Version(IsApp.SOFTWARE_VERSION);

                lastError = String.Empty;
                SingletonHolder038.Prepare();

                // Same flow as the other overload, except that the activation and computer keys
                // are sent with the request.
                lastVer = QlmLicense.GetLastVersion(GetApplicationDataFolder(),
                    string.Empty, activationKey, computerKey, IsApp.PRODUCT_ID,
                    IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION, ref lastVer,
                    ref downloadUrl, ref notes, ref lastError);

                if (lastVer.Length > 0)
                {
                    lastVersion = new System.Version(lastVer);
                }
                else
                {
                    lastVersion = thisVersion;

                    // When no version comes back, lastError is parsed as a JSON result and the
                    // readable text ends up in the caller's error.
                    licenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                    QlmLicense.CreateObject(false).ProcessJsonResult(lastError,
                        ref licenseInfo, ref error);

                    IsMisc.DebuggerBreakString(
                        "CheckForUpdates [GetLastVersion] returned:\n" + error, 105,
                        ResourceStrings.GetMessage(136117));
                }

                if (lastVersion > thisVersion)
                    bRetVal = true;
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA,
                    String.Format(ResourceStrings.GetMessage(136140), IsApp.SOFTWARE_VERSION, lastVer),
                    110, ResourceStrings.GetMessage(136117));
                bRetVal = false;
            }

            return bRetVal;
        }

        public static bool CheckLicenseFile(ref string strMsg)
        {
            bool bRetVal = false;
            ulong ulRetVal = 0;
            QlmLicense evalLicense = null;

            try
            {
                // evalLicense is a local initialised to null, so a new license object is created
                // on every call.
                if (evalLicense == null)
                {
                    evalLicense = QlmLicense.CreateObject(true);
                }

                ulRetVal = evalLicense.GetEvalLicense(String.Empty, IsApp.ISGUIDE);

                // Only this one return code counts as success; any other value, including 0 when
                // an exception occurred before the call returned, fails.
                if (ulRetVal == 2594505779ul)
                    bRetVal = true;
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA, ResourceStrings.GetMessage(138315),
                    40, ResourceStrings.GetMessage(138589));
                bRetVal = false;
            }

            if (bRetVal == false)
            {
                // On failure the library's last message is returned, the status is forced to
                // LicenseInvalid and the message is stored for display, which matches the state
                // CheckLicenseEx leaves on failure.
                strMsg = QlmLicense.GetQLMLicenseRetMsg();
                IsMisc.DebuggerBreakString(
                    String.Format(ResourceStrings.GetMessage(138580), ulRetVal), 45,
                    ResourceStrings.GetMessage(138589));

                SingletonHolder044.SetStatus(ELicenseState.LicenseInvalid);
                IsApp.licenseEvaluationMessage = strMsg;
            }

            return bRetVal;
        }

        public static string EncryptData(string data, string encryptionKey)
        {
            // Both layouts end with the current tick count, so the same data and key give a
            // different plaintext, and so a different result, on each call.
            DateTime now = DateTime.Now;
            if (m_bNewEncryption == true)
                return QlmLicense.UrlEncryptV1(String.Concat(data, "#_#", now.Ticks.ToString()),
                    encryptionKey);

            // V0 layout: version#_#key#_#data#_#ticks, encrypted with the version string as its
            // key. If ENCRYPTION_VERSION were 3, data "abc" with key "k" at tick 123 would become
            // "3#_#k#_#abc#_#123" encrypted with "3"; the V1 layout is data#_#ticks encrypted with
            // encryptionKey.
            return QlmLicense.UrlEncryptV0(String.Concat(QlmLicense.ENCRYPTION_VERSION.ToString(), "#_#", encryptionKey,
                "#_#", data, "#_#", now.Ticks.ToString())
                , QlmLicense.ENCRYPTION_VERSION.ToString());
        }

        public static string EncryptData(string data, string encryptionKey, bool newEncryption)
        {
            DateTime now = DateTime.Now;
            // Same layouts as the overload above, but the separator comes from a resource string
            // and the caller chooses the encryption version.
            string separator = ResourceStrings.GetMessage(138816);
            if (newEncryption == true)
                return QlmLicense.UrlEncryptV1(String.Concat(data, separator, now.Ticks.ToString()),
                    encryptionKey);

            return QlmLicense.UrlEncryptV0(String.Concat(QlmLicense.ENCRYPTION_VERSION.ToString(), separator, encryptionKey,
                separator, data, separator, now.Ticks.ToString())
                , QlmLicense.ENCRYPTION_VERSION.ToString());
        }

        public static void ParseResults1(string results, string encKey, bool saveLicenseXml,
            out string output, out int imageIndex, out string data, ref bool hasErrors)
        {
            output = String.Empty;
            data = String.Empty;
            // hasErrors is set only when a problem is found and is never cleared here, so the
            // caller must initialise it.
            imageIndex = -1; // no image is set to be displayed

            try
            {
                // A null reply returns at once with hasErrors true and output empty.
                if (results == null)
                {
                    hasErrors = true;
                    return;
                }

                XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With no resolver, loading the reply fetches no external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(results);

                // Child nodes are checked in a fixed order, and each one found changes output and
                // imageIndex, so the last one found sets the image; a "status" node sets
                // hasErrors, and a later "response" node switches the image back to IMG_OK without
                // clearing hasErrors.
                XmlNode xnResponse = xmlDoc.SelectSingleNode("qlmGenerateKeysResponse");
                if (xnResponse != null)
                {
                    XmlNode node = xnResponse.SelectSingleNode("msg");
                    if (node != null)
                    {
                        output = node.InnerText;
                        imageIndex = QlmApp.IMG_OK;
                    }

                    XmlNode nErr = xnResponse.SelectSingleNode("error");
                    if (nErr != null)
                    {
                        IsMisc.DebuggerBreakString(nErr.InnerText, 55,
                            ResourceStrings.GetMessage(137588));
                    }

                    XmlNode nMsg = xnResponse.SelectSingleNode("status");
                    if (nMsg != null)
                    {
                        output += "\n";
                        output += nMsg.InnerText;
                        imageIndex = QlmApp.IMG_ERROR;
                        hasErrors = true;
                    }

                    XmlNode n = xnResponse.SelectSingleNode(ResourceStrings.GetMessage(137721));
                    if (n != null)
                    {
                        data = n.InnerText;
                        output += String.Format("\nStatus: {0}", data);
                        imageIndex = QlmApp.IMG_OK;
                    }

                    XmlNode nResponse = xnResponse.SelectSingleNode("response");
                    if (nResponse != null)
                    {
                        string strEncMonth = String.Empty;
                        string strEncFile = String.Empty;
                        string strEncYear = String.Empty;

                        // Year, month and file are read as children of the root response element,
                        // not of the "response" node.
                        XmlNode xnYear = xnResponse.SelectSingleNode("year");
                        if (xnYear != null)
                        {
                            strEncYear = xnYear.InnerText;
                        }

                        XmlNode xnMonth = xnResponse.SelectSingleNode("month");
                        if (xnMonth != null)
                        {
                            strEncMonth = xnMonth.InnerText;
                        }

                        XmlNode xnFile = xnResponse.SelectSingleNode(ResourceStrings.GetMessage(137856));
                        if (xnFile != null)
                        {
                            strEncFile = xnFile.InnerText;
                            // The decrypted license is written to the user directory as the file
                            // value plus "UploadDecrypted.xml"; for a file value "abc" the path is
                            // UserDir\abcUploadDecrypted.xml.
                            if (saveLicenseXml == true)
                            {
                                QlmLicense.UrlDecryptV1ToFile(
                                    Path.Combine(IsApp.UserDir, strEncFile + "UploadDecrypted.xml"),
                                    strEncYear, strEncMonth,
                                    strEncFile, encKey);
                            }
                        }

                        data = nResponse.InnerText;
                        output += String.Format("\nImported Data: {0}", data, strEncMonth, strEncYear, strEncFile);
                        imageIndex = QlmApp.IMG_OK;
                    }
                }
            }
            catch (Exception exc)
            {
                // On a parse error the raw reply is included in the output for diagnosis.
                imageIndex = QlmApp.IMG_ERROR;
                hasErrors = true;
                output = String.Format("Exception encountered parsing results:\n\n{0}\n\nResults:{1}\n", IsError.GetMessage(exc), results);
            }
        }

        // data = "license file";
        public static QlmLicenseLib.ILicenseInfo ParseResults(string results, string encKey, bool saveLicenseXml,
            out string output, out string data, ref bool hasErrors)
        {
            output = String.Empty;
            data = String.Empty;
            // The info object is created before the try block, so it is returned even when parsing
            // fails or throws; only a null reply returns null.
            ILicenseInfo LicenseInfo = LicenseInfoFactory.CreateLicenseInfo();

            try
            {
                if (results == null)
                {
                    hasErrors = true;
                    return null;
                }

                QlmLicense qlmLicense = QlmLicenseLib.QlmLicense.CreateObject(false);
                string strXmlOutput = String.Empty;
                // Unlike ParseResults1, success sets hasErrors back to false, and output gets the
                // library's XML text in both outcomes.
                if (qlmLicense.ProcessJsonResult(results,
                    ref LicenseInfo, ref strXmlOutput) == true)
                {
                    output = strXmlOutput;
                    hasErrors = false;

                    // data takes the description when it is non-empty and falls back to the
                    // message otherwise.
                    if (LicenseInfo.szDescription().Length > 0)
                        data = LicenseInfo.szDescription();
                    else
                        data = LicenseInfo.szMsg();
                }
                else
                {
                    output = strXmlOutput;
                    hasErrors = true;
                }
            }
            catch (Exception exc)
            {
                hasErrors = true;
                output = String.Format("Exception encountered parsing results:\n\n{0}\n\nResults:{1}\n", IsError.GetMessage(exc), results);
            }
            return LicenseInfo;
        }

        public static void ParseResults(string results, string encKey, bool saveLicenseXml,
            out System.Collections.Generic.List<OutputStatus> output, out string data, ref bool hasErrors)
        {
            // A fresh list is created on every call, so a null reply returns an empty list with
            // hasErrors true.
            output = new System.Collections.Generic.List<OutputStatus>();
            data = String.Empty;

            try
            {
                if (results == null)
                {
                    hasErrors = true;
                    return;
                }

                QlmLicense qlmLicense = QlmLicenseLib.QlmLicense.CreateObject(false);
                ILicenseInfo LicenseInfo = LicenseInfoFactory.CreateLicenseInfo();
                string strXmlOutput = String.Empty;
                if (qlmLicense.ProcessJsonResult(results,
                    ref LicenseInfo, ref strXmlOutput) == true)
                {
                    // On success the first entry is the library's XML text with image 0; a second
                    // entry is added only when SingletonHolder052.GetText returns non-empty text.
                    output.Add(new OutputStatus(strXmlOutput, 0));

                    if (SingletonHolder052.GetText(LicenseInfo).Length > 0)
                    {
                        output.Add(new OutputStatus(SingletonHolder052.GetText(LicenseInfo), 0));
                    }

                    hasErrors = false;
                    if (LicenseInfo.szDescription().Length > 0)
                        data = LicenseInfo.szDescription();
                    else
                        data = LicenseInfo.szMsg();
                }
                else
                {
                    // A failed parse adds exactly one entry, with image 2, holding the library's
                    // output.
                    output.Add(new OutputStatus(strXmlOutput, 2));
                    hasErrors = true;
                }
            }
            catch (Exception exc)
            {
                OutputStatus status;
                // The exception entry uses a resource format that is given both the exception
                // message and the raw reply.
                status = new OutputStatus(String.Format(ResourceStrings.GetMessage(131619), IsError.GetMessage(exc), results),
                    2);
                output.Add(status);
                hasErrors = true;
            }
        }

        //*** [Import Results]
        public static void ParseAllResults(string results, string encKey,
            bool saveLicenseXml, System.Collections.ArrayList output,
            System.Collections.ArrayList imageIndex, out string data, ref bool hasErrors)
        {
            // The ArrayLists are reference types, so the entries that the full overload adds
            // through its ref parameters are visible to this caller; no prefix is used.
            ParseAllResults(results, string.Empty, encKey,
                saveLicenseXml, ref output, ref imageIndex, out data, ref hasErrors);
            return;
        }

        public static void ParseAllResults(string results, string prefix, string encKey,
            bool saveLicenseXml, ref System.Collections.ArrayList output,
            ref System.Collections.ArrayList imageIndex, out string data, ref bool hasErrors)
        {
            // Each branch below adds one output entry and one image index together, so the two
            // lists stay the same length and matching positions belong together.
            data = String.Empty;

            try
            {
                // Unlike the other parsers, an empty string is treated like null: one error entry
                // is added and the method returns.
                if (String.IsNullOrEmpty(results))
                {
                    hasErrors = true;
                    imageIndex.Add(QlmApp.IMG_ERROR);
                    output.Add(String.Format(ResourceStrings.GetMessage(144577)));
                    return;
                }

                XmlDocument results2 = new XmlDocument();
                results2.XmlResolver = null;
                results2.LoadXml(results);

                XmlNode qlmResponse = results2.SelectSingleNode("qlmResponse");
                // A reply without a "qlmResponse" root makes this line throw, and the catch block
                // then adds one error entry.
                XmlNodeList response = qlmResponse.ChildNodes;
                if (response != null)
                {
                    foreach (XmlNode node in response)
                    {
                        string text = node.InnerText;
                        // The prefix is prepended to every node's text; for prefix "[A] " and text
                        // "done" the entry reads "[A] done".
                        if (!String.IsNullOrEmpty(prefix))
                            text = prefix + text;

                        // Node names are matched case-sensitively and each child is tested against
                        // every name, so each recognised node adds one entry and unrecognised
                        // nodes are skipped.
                        if (node.Name == "warning")
                        {
                            output.Add(text);
                            imageIndex.Add(QlmApp.IMG_OK);
                        }

                        if (node.Name == "Error")
                        {
                            output.Add(text);
                            imageIndex.Add(QlmApp.IMG_WARNING);
                        }

                        if (node.Name == "Warning")
                        {
                            output.Add(text);
                            imageIndex.Add(QlmApp.IMG_ERROR);
                            hasErrors = true;
                        }

                        // Both this node and "licensedata" write data, so when both are present
                        // the later node in document order decides its value.
                        if (node.Name == ResourceStrings.GetMessage(143597))
                        {
                            data = text;
                            output.Add(String.Format(
                                "NeedActivationKey?ResendActivationKey\n{0}", data));
                            imageIndex.Add(QlmApp.IMG_OK);
                        }

                        if (node.Name == "licensedata")
                        {
                            string strEncMonth = string.Empty;
                            string strEncFile = string.Empty;
                            string strEncYear = string.Empty;

                            // Year, month and file are looked up on the root element each time a
                            // "licensedata" node is seen.
                            XmlNode xnYear = qlmResponse.SelectSingleNode("year");
                            if (xnYear != null)
                            {
                                strEncYear = xnYear.InnerText;
                            }

                            XmlNode xnMonth = qlmResponse.SelectSingleNode("month");
                            if (xnMonth != null)
                            {
                                strEncMonth = xnMonth.InnerText;
                            }

                            XmlNode xnFile = qlmResponse.SelectSingleNode(ResourceStrings.GetMessage(143653));
                            if (xnFile != null)
                            {
                                strEncFile = xnFile.InnerText;
                                if (saveLicenseXml == true)
                                {
                                    QlmLicense.UrlDecryptV1ToFile(
                                        Path.Combine(IsApp.UserDir, strEncFile + "UploadDecrypted.xml"),
                                        strEncYear, strEncMonth, strEncFile, encKey);
                                }
                            }

                            // data is the node's own text, taken after any prefix has been added.
                            data = text;

                            output.Add(
                                String.Format("License Data Received\n{0}\n{1}\n{2}", data, strEncMonth, strEncYear, strEncFile));
                            imageIndex.Add(QlmApp.IMG_OK);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                imageIndex.Add(QlmApp.IMG_ERROR);
                hasErrors = true;
                output.Add(String.Format(ResourceStrings.GetMessage(143891), IsError.GetMessage(exc), results));
            }
        }
        //*** [end Import Results]
#endregion [License Functions]

#region [Proxy Server]
        public static void SetupProxyServer()
        {
            // Copies the proxy settings into the license library's state for the app data folder;
            // when no proxy data exists, nothing is changed.
            string strDomain;
            int lPort;

            if (QlmProxyData.proxyData != null)
            {
                SingletonHolder054.SetUseProxyServer(QlmApp.GetApplicationDataFolder(),
                    QlmProxyData.proxyData.bUseProxyServer);
                if (QlmProxyData.proxyData.bUseProxyServer != false)
                {
                    // Name, password and domain are pushed only when proxy use is on and a name is
                    // set; otherwise the library keeps whatever values it had before.
                    if (String.IsNullOrEmpty(QlmProxyData.proxyData.strProxyName) == false)
                    {
                        SingletonHolder055.SetProxyServerName(QlmApp.GetApplicationDataFolder(),
                            QlmProxyData.proxyData.strProxyName);
                        SingletonHolder056.SetProxyServerPassword(QlmApp.GetApplicationDataFolder(),
                            QlmProxyData.proxyData.strPassword);
                        strDomain = StringFunc.DecodeBase64String(QlmProxyData.proxyData.strDomainUsr, IsApp.ISGUIDE);
                        SingletonHolder057.SetProxyServerDomain(QlmApp.GetApplicationDataFolder(), strDomain);
                    }
                }

                SingletonHolder059.SetUseProxyServerPort(QlmApp.GetApplicationDataFolder(),
                    QlmProxyData.proxyData.bUsePort);
                if (QlmProxyData.proxyData.bUsePort != false)
                {
                    SingletonHolder061.SetProxyServerAddress(QlmApp.GetApplicationDataFolder(),
                        SingletonHolder060.GetProxyAddress(QlmProxyData.proxyData));
                    // An empty port string returns before the port is sent, leaving the library's
                    // previous port in place.
                    if (String.IsNullOrEmpty(QlmProxyData.proxyData.strPort))
                        return;

                    lPort = -1;
                    // TryParse sets its output to 0 when parsing fails, so a non-numeric port such
                    // as "abc" is sent as 0, not -1.
                    int.TryParse(QlmProxyData.proxyData.strPort, out lPort);
                    SingletonHolder063.SetProxyServerPort(QlmApp.GetApplicationDataFolder(), lPort);
                    return;
                }

                // With port use off, the address is cleared and the port is set to -1.
                SingletonHolder061.SetProxyServerAddress(QlmApp.GetApplicationDataFolder(), String.Empty);
                SingletonHolder063.SetProxyServerPort(QlmApp.GetApplicationDataFolder(), -1);
            }
        }
#endregion [Proxy Server]

#region [Config Functions]

        public static void UpdateConfig1()
        {
            Configuration userConfig = default;
            string configFile = default;
            XmlNode configNode = default;
            XmlNode settingsNode = default;
            string xml = default;
            XmlTextWriter fileWriter = default;

            try
            {
                // Opens the per-user configuration file and makes sure it contains the expected
                // settings node, section node and element. It then saves the configuration object
                // and rewrites the same file from the edited XML document. It does nothing when
                // the file path is empty or the file does not exist.
                userConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                configFile = userConfig.FilePath;
                if (configFile.Length <= 0)
                    return;

                if (!File.Exists(configFile))
                    return;

                XmlDocument doc = XmlFileLoader.Load(configFile);

                configNode = XmlNodeFinder.GetChild(doc, doc, ResourceStrings.GetMessage(147144), true);
                settingsNode = XmlNodeFinder.GetChild(doc, configNode, ResourceStrings.GetMessage(147129), false);
                // When the settings node is missing, it is created and inserted as the
                // configuration node's first child, or appended when that node is empty.
                if (settingsNode == null)
                {
                    XmlNode firstChild = configNode.FirstChild;
                    settingsNode = doc.CreateElement(ResourceStrings.GetMessage(147129));
                    if (firstChild != null)
                    {
                        configNode.InsertBefore(settingsNode, firstChild);
                    }
                    else
                    {
                        configNode.AppendChild(settingsNode);
                    }
                }

                XmlNode sectionNode = XmlNodeFinder.GetChild(doc, settingsNode, ResourceStrings.GetMessage(147173), false);
                if (sectionNode == null)
                {
                    // The section node is created only when the lookup finds none, and only then
                    // are its two attributes set.
                    sectionNode = XmlNodeFinder.GetChild(doc, settingsNode, ResourceStrings.GetMessage(147173), true);
                    ElementAttributeSetter.SetAttribute(doc, sectionNode,
                        ResourceStrings.GetMessage(147214), ResourceStrings.GetMessage(147203));
                    ElementAttributeSetter.SetAttribute(doc, sectionNode,
                        ResourceStrings.GetMessage(147216), ResourceStrings.GetMessage(139881));
                }

                XmlNodeList nodes = doc.SelectNodes(ResourceStrings.GetMessage(139995));
                // The element is built and added only when the XPath query finds no match, so
                // running this repeatedly adds no duplicates.
                if (nodes == null || nodes.Count == 0)
                {
                    XmlElement element = doc.CreateElement(ResourceStrings.GetMessage(140103));
                    ElementAttributeSetter.SetAttribute(doc, element,
                        ResourceStrings.GetMessage(147214), ResourceStrings.GetMessage(142482));
                    ElementAttributeSetter.SetAttribute(doc, element,
                        ResourceStrings.GetMessage(147216), ResourceStrings.GetMessage(140170));
                    ElementAttributeSetter.SetAttribute(doc, element,
                        ResourceStrings.GetMessage(141559), ResourceStrings.GetMessage(141594));
                    SingletonHolder067.GetChild(doc, element, ResourceStrings.GetMessage(141541), false);
                    sectionNode.AppendChild(element);
                }

                // The configuration object is saved first and the edited document is written over
                // the same file afterwards, so the document's content is what stays on disk.
                userConfig.Save();

                StringWriter stringWriter = new StringWriter();
                // UTF8Encoding(false) writes the file without a byte order mark.
                Encoding encoding = new UTF8Encoding(false);
                XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
                xmlWriter.Formatting = Formatting.Indented;
                doc.Save(xmlWriter);
                xml = stringWriter.ToString();
                fileWriter = new XmlTextWriter(configFile, encoding);

                try
                {
                    // The already indented XML text is written raw, and the writer is disposed in
                    // finally so the file handle is released even if the write throws.
                    fileWriter.WriteRaw(xml);
                }
                finally
                {
                    if (fileWriter != null)
                    {
                        fileWriter.Dispose();
                    }
                }
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA, ResourceStrings.GetMessage(141613),
                    70, ResourceStrings.GetMessage(141662));
            }
        }

        public static void UpdateConfig()
        {
            Configuration userConfig = default;
            Assembly assembly = default;
            Configuration appConfig = default;
            string configFile = default;
            ConfigurationSectionGroup userGroup = default;
            ConfigurationSectionGroup appGroup = default;

            try
            {
                userConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                assembly = Assembly.GetExecutingAssembly();

                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
                // The application configuration file is located by adding a resource suffix to the
                // executing assembly's path.
                fileMap.ExeConfigFilename = assembly.Location + ResourceStrings.GetMessage(142041);
                appConfig = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

                configFile = userConfig.FilePath;
                if (configFile.Length <= 0)
                    return;

                if (!File.Exists(configFile))
                    return;

                // The same section group is taken from both files; if either file lacks it, the
                // loop throws and the catch block reports the error.
                userGroup = userConfig.SectionGroups[ResourceStrings.GetMessage(142317)];
                appGroup = appConfig.SectionGroups[ResourceStrings.GetMessage(142317)];

                // Copy the sections that the user configuration does not have yet
                foreach (ConfigurationSection section in appGroup.Sections)
                {
                    // Sections are matched by name, so only sections missing from the user file
                    // are copied and user values already present are never overwritten.
                    if (userGroup.Sections[section.SectionInformation.Name] == null)
                    {
                        userConfig.SectionGroups[ResourceStrings.GetMessage(142317)].Sections.Add(
                            section.SectionInformation.Name, section);
                    }
                }

                // Saved in Full mode with forceSaveAll set to true, so every setting is written
                // back to the user file, not only the changed ones.
                userConfig.SaveAs(configFile, ConfigurationSaveMode.Full, true);
            }
            catch (Exception excA)
            {
                IsMisc.DebuggerBreakException(excA, ResourceStrings.GetMessage(185448),
                    70, ResourceStrings.GetMessage(185905));
            }
        }

#endregion // [Config Functions]

        ///********************************
        /// <summary>
        /// Determine if the email is null, empty or the placeholder for no email
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool IsEmailNone(string email)
        {
            // The value is trimmed and compared case-insensitively, so "  X " and "x" both match a
            // placeholder of "x".
            if (String.IsNullOrEmpty(email) || string.Compare(email.Trim(), ResourceStrings.GetMessage(186182), true) == 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static EThemeDarkness ThemeDarkness(string theme)
        {
            // Exact name matches are tried first, in the order dark, medium, light; Medium is only
            // reachable through its list.
            foreach (string name in m_darkThemes)
            {
                if (String.Compare(name, theme, true) == 0)
                    return EThemeDarkness.Dark;
            }

            foreach (string name in m_mediumThemes)
            {
                if (String.Compare(name, theme, true) == 0)
                    return EThemeDarkness.Medium;
            }

            foreach (string name in m_lightThemes)
            {
                if (String.Compare(name, theme, true) == 0)
                    return EThemeDarkness.Light;
            }

            // Names in no list are lower-cased and searched for either of two markers, so any name
            // containing one is Dark and every other name is Light; a null theme throws here.
            theme = theme.ToLower();
            if (theme.Contains(ResourceStrings.GetMessage(186312)) ||
                theme.Contains(ResourceStrings.GetMessage(184345)))
            {
                return EThemeDarkness.Dark;
            }
            return EThemeDarkness.Light;
        }

        public static bool IsDemoLicenseServer(string url, bool internalUse)
        {
            // True only when the URL is non-empty, internalUse is false and the lower-cased URL
            // contains one of three markers; internal use always gives false.
            if (!String.IsNullOrEmpty(url) && internalUse == false)
            {
                if (url.ToLower().Contains(ResourceStrings.GetMessage(181548)) ||
                    url.ToLower().Contains(ResourceStrings.GetMessage(181676)) ||
                    url.ToLower().Contains(ResourceStrings.GetMessage(181723)))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsBratelorData(string email)
        {
            if (!String.IsNullOrEmpty(email))
            {
                // Case-insensitive substring test against a resource marker; null or empty input
                // gives false.
                if (email.ToLower().Contains(ResourceStrings.GetMessage(181764)))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsDemoLicenseServer(string url)
        {
            // A case-insensitive exact match against any table entry, or the lower-cased URL
            // containing the demo prefix, gives true; a null URL gets past the comparisons and
            // throws at ToLower.
            if (String.Compare(url, DEMO_URL_NETCORE, true) == 0 ||
                String.Compare(url, DEMO_URL_V6, true) == 0 ||
                String.Compare(url, DEMO_URL_V8, true) == 0 ||
                String.Compare(url, DEMO_URL_V9, true) == 0 ||
                String.Compare(url, DEMO_URL_V10, true) == 0 ||
                String.Compare(url, DEMO_URL_V10_SSL, true) == 0 ||
                String.Compare(url, DEMO_URL_V11, true) == 0 ||
                String.Compare(url, DEMO_URL_V12, true) == 0 ||
                String.Compare(url, DEMO_URL_V14, true) == 0 ||
                String.Compare(url, DEMO_URL_V14_ALT, true) == 0 ||
                String.Compare(url, DEMO_URL_V15, true) == 0 ||
                String.Compare(url, DEMO_URL_V16, true) == 0 ||
                String.Compare(url, DEMO_URL_V17, true) == 0 ||
                String.Compare(url, DEMO_URL_V18, true) == 0 ||
                String.Compare(url, DEMO_URL_NETCORE_ALT, true) == 0 ||
                url.ToLower().Contains(DEMO_URL_PREFIX))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returned by ThemeDarkness; values run from Light = 0 to Dark = 2.
        /// </summary>
        public enum EThemeDarkness
        {
            Light = 0,
            Medium = 1,
            Dark = 2,
        }

        /// <summary>
        /// Apart from DoNotAggregate = 0, each value is a separate bit, so values can be combined;
        /// the Description attributes hold the display text.
        /// </summary>
        public enum EAggregateEmails
        {
            [Description("Do Not Aggregate")]
            DoNotAggregate = 0x0000,

            [Description("Per Subscription")]
            PerSubscription = 0x0001,

            [Description("Per Order")]
            PerOrder = 0x0002,

            [Description("Per Email")]
            PerEmail = 0x0004,
            [Description("Per UserGroup")]
            PerUserGroup = 0x0008,
        }

        /// <summary>
        /// Values are sequential from 0 to 3 and are alternatives, not bit flags.
        /// </summary>
        public enum EProductOverwriteOptions
        {
            [Description("Not Set")]
            None = 0,
            [Description("Overwrite Existing Products")]
            Overwrite,
            [Description("Overwrite All Products, discard new products")]
            OverwriteAndDiscard,
            [Description("Do not Overwrite")]
            DoNotOverwrite,
        }

        /// <summary>
        /// Each recipient is a separate bit, so recipients combine; for example, Customer |
        /// UserGroupOwner is 3.
        /// </summary>
        public enum ESendMailTo
        {
            [Description("Customer")]
            Customer = 0x0001,

            [Description("User Group Owner")]
            UserGroupOwner = 0x0002,

            [Description("Organization Primary Contact")]
            OrganizationPrimaryContact = 0x0004,

            [Description("Organization Secondary Contact")]
            OrganizationSecondaryContact = 0x0008,

            [Description("Email Distribution List")]
            EmailDistributionList = 0x0010,
        }
    }
}
