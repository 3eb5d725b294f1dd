/*
 * Holds the process-wide state and helpers of a license-server utility layer built on IsApp:
 * static settings, feature flags, theme classification, license keys kept in the registry, update
 * checks, result parsing and config-file repair. Initialize fills IsApp's product identity,
 * creates the event log and loads qlmOptions, so calls that read PRODUCT_NAME, SOFTWARE_VERSION or
 * qlmOptions depend on it running first. The network-facing helpers all work through the one
 * LicenseCheck property, which SetupProxyServer and RegisterLicense also write to. The registry,
 * update, parsing and config-file methods catch exceptions, log them, and report through bool
 * results or out and ref messages instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using IsUtils;
using Microsoft.Win32;
using QlmLicenseLib;
using QlmUtils;
using QLM.Internal;

namespace QlmServerUtils
{
    /// <summary>
    /// Every field, property and method declared directly in this class is static, so all callers
    /// in the process share one set of options, flags and the one LicenseCheck instance.
    /// </summary>
    public class QlmApp : IsApp
    {
        /// <summary>
        /// The new modifier hides IsApp's constant of the same name; code that reads
        /// IsApp.IS_APP_FILENAME still gets the base value, and only references through QlmApp see
        /// this one.
        /// </summary>
        public new const String IS_APP_FILENAME = "products.xml";

        /// <summary>
        /// Image indexes carried in OutputStatus.imageIndex; the list form of ParseResults uses
        /// IMG_OK for its success and warning lines and IMG_ERROR for failures.
        /// </summary>
        public const int IMG_OK = 0;
        public const int IMG_WARNING = 1;
        public const int IMG_ERROR = 2;

        /// <summary>
        /// Result of ThemeDarkness; the numeric values order themes from light to dark.
        /// </summary>
        public enum EThemeDarkness
        {
            Light = 0,
            Medium = 1,
            Dark = 2,
        }


        public static String ProductsFile
        {
            set { productsFile = value; }
            get { return productsFile; }
        }
        private static String productsFile = String.Empty;
        public const String SYSTRAY_EXE_NAME = "GarmeFen.exe";
        public const String QLM_AGENT_SERVICE = "QlmAgentSvcNetCore";

        public static bool UseClientCulture
        {
            set { useClientCulture = value; }
            get { return useClientCulture; }
        }
        private static bool useClientCulture = false;

        public static string DefaultEngineVersion
        {
            set { defaultEngineVersion = value; }
            get { return defaultEngineVersion; }
        }
        /// <summary>
        /// Starts from DEFAULT_ENGINE_VERSION, which is not declared in this class and so resolves
        /// to the inherited IsApp member.
        /// </summary>
        private static String defaultEngineVersion = DEFAULT_ENGINE_VERSION;

        public static bool EnableMultiByte
        {
            get { return enableMultiByte; }
            set { enableMultiByte = value; }
        }
        private static bool enableMultiByte = true;
        
        /// <summary>
        /// Only readable here, and its backing field is set only by its initializer, so the
        /// two-argument EncryptData always takes the legacy branch; use the three-argument overload
        /// to choose the newer scheme explicitly.
        /// </summary>
        private static bool UseNewEncryption
        {
            get { return useNewEncryption; }
        }
        private static bool useNewEncryption = false;

        private static XmlDocument xmlDoc = null;
        /// <summary>
        /// Null until Initialize creates and loads it; GetQlmWebServiceUrl dereferences it, so
        /// calling that before Initialize throws.
        /// </summary>
        public static QlmOptions qlmOptions = null;

        /// <summary>
        /// Known demo server endpoints; IsDemoLicenseServer(String) tests a URL against each of
        /// these by case-insensitive equality.
        /// </summary>
        private const String QLM2_FREE_SERVER_URL = "https://demohost.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi";
        private const String QLM2_FREE_SERVER_URL_OLD = "http://legacyhost.example/qlmdemov6/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD1 = "http://legacyhost.example/qlmdemov8/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD2 = "http://legacyhost.example/qlmdemov9/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3 = "http://legacyhost.example/qlmdemov10/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_1 = "https://legacyhost.example/qlmdemov10/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_2 = "https://legacyhost.example/qlmdemov11/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_3 = "https://legacyhost.example/qlmdemov12/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_4 = "https://legacyhost.example/qlmdemov14/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_5 = "https://demohost.example/qlmdemov14/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_6 = "https://demohost.example/qlmdemov15/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_7 = "https://demohost.example/qlmdemov16/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_8 = "https://demohost.example/qlmdemov17/QlmLicenseServer/qlmservice.asmx";
        private const String QLM2_FREE_SERVER_URL_OLD3_9 = "https://demohost.example/qlmdemov18/QlmLicenseServer/qlmservice.asmx";
        
        private const String QLM2_FREE_SERVER_URL1 = "https://demohost.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi";
        /// <summary>
        /// Used as a prefix, not an exact URL: any URL whose lowercase form starts with it counts
        /// as a demo server.
        /// </summary>
        private const String QLM2_FREE_SERVER_URL_ALT1 = "https://qlmdemo";

        /// <summary>
        /// Single-bit feature masks that can be OR-ed together and tested with a bitwise AND, e.g.
        /// FEATURE_QLM_PRO | FEATURE_QLM_SDK = 0x09, and 0x09 &amp; FEATURE_QLM_ENT = 0.
        /// </summary>
        public const int FEATURE_QLM_PRO = 0x01;
        public const int FEATURE_QLM_ENT = 0x02;
        public const int FEATURE_QLM_DOC = 0x04;
        public const int FEATURE_QLM_SDK = 0x08;

        public static bool qlmProEnabled = false;
        public static bool qlmEntEnabled = false;
        public static bool qlmDocProtectionEnabled = false;
        public static bool qlmExpressEnabled = false;

        /// <summary>
        /// Created when the type is first initialized, before Initialize runs, and shared by every
        /// caller.
        /// </summary>
        public static QlmProductMgr productMgr = new QlmProductMgr();

        public static int dashboardRecentOrders;
        public static int dashboardUpcomingRenewals;
        public static int activeCustomerThreshold = 5;

        /// <summary>
        /// Backing field for the LicenseCheck property; it stays null until that getter first runs
        /// or a caller assigns an instance.
        /// </summary>
        static QLM.Internal.LicenseCheck licenseCheck = null;

        /// <summary>
        /// The Description attributes hold display text; None, value 0, is what a
        /// default-initialized field of this type holds.
        /// </summary>
        public enum EProductOverwriteOptions
        {
            [Description("Not Set")] None = 0,
            [Description("Overwrite Existing Products")] Overwrite = 1,
            [Description("Overwrite All Products, discard new products")] OverwriteAndDiscard = 2,
            [Description("Do not Overwrite")] DoNotOverwrite = 3,
        }

        /// <summary>
        /// Each member is a distinct bit, so recipients combine: Customer |
        /// OrganizationPrimaryContact = 0x05 selects both.
        /// </summary>
        [Flags]
        public enum ESendMailTo
        {
            [Description("Customer")] Customer = 0x01,
            [Description("User Group Owner")] UserGroupOwner = 0x02,
            [Description("Organization Primary Contact")] OrganizationPrimaryContact = 0x04,
            [Description("Organization Secondary Contact")] OrganizationSecondaryContact = 0x0008,
            [Description("Email Distribution List")] EmailDistributionList = 0x10
        }

        /// <summary>
        /// DoNotAggregate is 0, so it cannot be detected with a bitwise AND, and
        /// HasFlag(DoNotAggregate) is true for every value; compare the whole value to it instead.
        /// </summary>
        [Flags]
        public enum EAggregateEmails
        {
            [Description("Do Not Aggregate")] DoNotAggregate = 0x00,
            [Description("Per Subscription")] PerSubscription = 0x01,
            [Description("Per Order")] PerOrder = 0x02,
            [Description("Per Email")] PerEmail = 0x04,
            [Description("Per UserGroup")] PerUserGroup = 0x08
        }

        /// <summary>
        /// One line of user-visible output paired with one of the IMG_ image indexes; the list form
        /// of ParseResults builds these.
        /// </summary>
        public class OutputStatus
        {
            public String message;
            public int imageIndex;

            public OutputStatus(String message, int imageIndex)
            {
                this.message = message;
                this.imageIndex = imageIndex;
            }
        }

        /// <summary>
        /// Error, Warning and Information reuse EventLogEntryType's values 1, 2 and 4; Verbose
        /// takes 8, which EventLogEntryType assigns to SuccessAudit, so casting Verbose to
        /// EventLogEntryType yields SuccessAudit.
        /// </summary>
        public enum EventType
        {
            Error = EventLogEntryType.Error,
            Warning = EventLogEntryType.Warning,
            Information = EventLogEntryType.Information,
            Verbose = 0x08
        }

        /// <summary>
        /// Compared against license keys by IsValidLicenseKey; as initialized here it is empty.
        /// </summary>
        static string[] LocalServerNames = new string[] { };

        /// <summary>
        /// Exact, case-insensitive name lists that ThemeDarkness checks first; all three start
        /// empty, so the substring fallback decides unless something fills them.
        /// </summary>
        static string[] ThemeNamesDark = new string[] { };
        static string[] ThemeNamesMedium = new string[] { };
        static string[] ThemeNamesLight = new string[] { };
        /// <summary>
        /// When a name sits in more than one list, dark wins over medium and medium wins over
        /// light. A null theme gets past the list loops and throws NullReferenceException at
        /// ToLower.
        /// </summary>
        public static EThemeDarkness ThemeDarkness(string theme)
        {
            for (int i = 0; i < ThemeNamesDark.Length; i++)
            {
                if (String.Compare(ThemeNamesDark[i], theme, true) == 0)
                {
                    return EThemeDarkness.Dark;
                }
            }

            for (int i = 0; i < ThemeNamesMedium.Length; i++)
            {
                if (String.Compare(ThemeNamesMedium[i], theme, true) == 0)
                {
                    return EThemeDarkness.Medium;
                }
            }

            for (int i = 0; i < ThemeNamesLight.Length; i++)
            {
                if (String.Compare(ThemeNamesLight[i], theme, true) == 0)
                {
                    return EThemeDarkness.Light;
                }
            }
            //check contains dark, else light
            theme = theme.ToLower();
            // Substring fallback on the lowercased name: "MetroDark" becomes "metrodark" and
            // returns Dark, while "Blue" or any other name without "dark" returns Light, so Medium
            // can only come from the explicit list.
            if (theme.Contains("dark") || theme.Contains("lightdark"))
            {
                return EThemeDarkness.Dark;
            }
            else return EThemeDarkness.Light;
        }

        //initializes QLM
        public static bool Initialize(int logLevel, ref String errorMsg)
        {
            // The IsApp statics and the event log are set up before IsApp.Initialize runs, so a
            // failure inside the base initialization can still be logged. qlmOptions is loaded
            // whenever the base call returns, even when it returns false, and the method then
            // returns that false. Any exception makes it return false, with errorMsg holding the
            // message and the stack trace.
            errorMsg = String.Empty;

            bool isInit = false;
            try
            {
                IsApp.PRODUCT_NAME = QLM_PRODUCT_NAME; //internal use...dont translate
                IsApp.PRODUCT_ID = 3;
                IsApp.MAJOR_VERSION = LicenseCheck.QlmMajorVersion;
                IsApp.MINOR_VERSION = LicenseCheck.QlmMinorVersion;
                // Built as "major.minor", e.g. 12 and 1 give "12.1"; CheckForUpdates later parses
                // this string with new Version.
                IsApp.SOFTWARE_VERSION = string.Format("{0}.{1}", MAJOR_VERSION, MINOR_VERSION);
                IsApp.LOG_FILE = LOG_FILENAME;
                IsApp.EXE_NAME = PRODUCT_EXE_NAME;
                IsApp.HELP_FILE = HELP_FILENAME;
                IsApp.EVENT_LOG_SOURCE = QLM_PRODUCT_NAME; //internal use...dont translate
                // The catch below checks m_evtLog for null because an exception thrown at or
                // before this line leaves the log unassigned.
                IsApp.m_evtLog = new IsEventLog(LOG_FILE, EVENT_LOG_SOURCE, logLevel);
                IsApp.m_evtLog.LogToNTEventLog = true;
                bool baseInit = IsApp.Initialize();

                qlmOptions = new QlmOptions();
                qlmOptions.Load();
                isInit = baseInit;
            }
            catch (Exception exc)
            {
                // The text names the products file whichever step failed, so the stack trace is
                // what locates the real source.
                errorMsg = String.Format("Error loading products file. Message: {0}. Stack trace: {1}",
                    exc.Message, exc.StackTrace);
                if (m_evtLog != null)
                    m_evtLog.WriteException(exc, errorMsg, 35, "QlmApp.Initialize");
            }

            return (isInit);
        }

        /// <summary>
        /// Writes both keys under HKLM, creating the subkey if needed, then under HKCU only if that
        /// subkey already exists, because the second step opens without creating. It returns true
        /// if either write succeeded. The in-memory copies on IsApp and LicenseCheck are updated
        /// even when both registry writes fail, so the running process keeps the new keys.
        /// </summary>
        public static bool RegisterLicense(String activationKey, String computerKey)
        {
            String subKeyName;
            RegistryKey rootKey = Registry.LocalMachine;
            RegistryKey regKey = null;
            bool result = false;

            subKeyName = System.IO.Path.Combine(MANUFACTURER_REGISTRY_KEY, MANUFACTURER_NAME);
            subKeyName = System.IO.Path.Combine(subKeyName, PRODUCT_NAME);
            try
            {
                // Opening an HKLM key for writing normally needs elevated rights; a denial throws,
                // is logged in the catch, and the HKCU step still runs.
                regKey = rootKey.OpenSubKey(subKeyName, true);
                if (regKey == null)
                    regKey = rootKey.CreateSubKey(subKeyName);

                // using on a null reference is legal and simply skips Dispose, so the null check
                // inside still guards the writes.
                using (regKey)
                if (regKey != null)
                {
                    regKey.SetValue(ACTIVATIONKEY, activationKey);
                    regKey.SetValue(LICENSEKEY, computerKey);
                    result = true;
                }
            }
            catch (Exception exc)
            {
                WriteException(exc, "Error registering License Key.");
            }

            // The variable name says HKLM, but this block writes to HKCU; it reuses the subkey
            // path built from the machine registry root.
            try
            {
                RegistryKey hklmKey = Registry.CurrentUser.OpenSubKey(subKeyName, true);
                using (hklmKey)
                if (hklmKey != null)
                {
                    hklmKey.SetValue(ACTIVATIONKEY, activationKey);
                    hklmKey.SetValue(LICENSEKEY, computerKey);
                    result = true;
                }
            }
            catch (Exception exc)
            {
                WriteException(exc, "Error registering License Key.");
            }

            appActivationKey = activationKey;
            LicenseCheck.ActivationKey = activationKey;

            appLicenseKey = computerKey;
            LicenseCheck.ComputerKey = computerKey;

            return(result);
        }

        /// <summary>
        /// Reads HKCU first and then HKLM, so a value present in HKLM overwrites the one just read
        /// from HKCU. Each key is read on its own: if only LICENSEKEY is stored, the result is true
        /// and activationKey stays empty. Both outs start empty, so callers get non-null strings
        /// even when nothing is found.
        /// </summary>
        public static bool GetRegisteredLicense(out String activationKey, out String computerKey)
        {
            RegistryKey regKey;
            Object linfo;
            String subKeyName;
            bool result = false;

            // This one path, built from the current-user root constant, is used for both the HKCU
            // read and the HKLM read below.
            subKeyName = System.IO.Path.Combine(MANUFACTURER_CURRENTUSER_REGISTRY_KEY, MANUFACTURER_NAME);
            subKeyName = System.IO.Path.Combine(subKeyName, PRODUCT_NAME);
            regKey = Registry.CurrentUser;
            activationKey = computerKey = String.Empty;
            linfo = null;
            try
            {
                RegistryKey hklmKey = regKey.OpenSubKey(subKeyName);
                using (hklmKey)
                if (hklmKey != null)
                {
                    linfo = hklmKey.GetValue(LICENSEKEY);
                    if (linfo != null)
                    {
                        computerKey = linfo.ToString();
                        result = true;
                    }

                    linfo = hklmKey.GetValue(ACTIVATIONKEY);
                    if (linfo != null)
                    {
                        activationKey = linfo.ToString();
                        result = true;
                    }
                }
            }
            catch (Exception exc)
            {
                WriteException(exc, String.Format("Error retrieving License Key."));
            }

            // Runs even when HKCU held values; with computer key "A" in HKCU and "B" in HKLM, the
            // caller receives "B".
            try
            {
                RegistryKey hklmKey = Registry.LocalMachine.OpenSubKey(subKeyName);
                using (hklmKey)
                if (hklmKey != null)
                {
                    linfo = hklmKey.GetValue(LICENSEKEY);
                    if (linfo != null)
                    {
                        computerKey = linfo.ToString();
                        result = true;
                    }

                    linfo = hklmKey.GetValue(ACTIVATIONKEY);
                    if (linfo != null)
                    {
                        activationKey = linfo.ToString();
                        result = true;
                    }
                }
            }
            catch (Exception exc)
            {
                WriteException(exc, String.Format("Error retrieving License Key."));
            }

            return (result);
        }

        /// <summary>
        /// Joins the roaming application data folder with the manufacturer and product names. The
        /// folder is not created here, and PRODUCT_NAME holds this product's name only after
        /// Initialize has set it.
        /// </summary>
        public static String GetApplicationDataFolder()
        {
            String folder = System.IO.Path.Combine(System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME),
                PRODUCT_NAME);

            return (folder);
        }

        /// <summary>
        /// A key matches a local server name when it equals the name ignoring case, or starts with
        /// it under the case-sensitive StartsWith. With the name "srv", "SRV" matches by equality
        /// and "srv-01" by prefix, but "SRV-01" matches neither. With the list empty the loop never
        /// runs and the result is false.
        /// </summary>
        private static bool IsValidLicenseKey(String licenseKey)
        {
            for (int i = 0; i < LocalServerNames.Length; ++i)
            {
                String localserver = LocalServerNames[i];
                int r = String.Compare(localserver, licenseKey, true);
                if ((r == 0) || (licenseKey.StartsWith(localserver)))
                    return (true);
            }

            return (false);
        }

        /// <summary>
        /// Returns false both when the call reports false and when it throws, so the two cases
        /// differ only by the log entry.
        /// </summary>
        public static bool AnalyticsUpdateLastAccessedDate()
        {
            bool result = false;

            try
            {
                result = LicenseCheck.AnalyticsUpdateLastAccessedDate();
            }
            catch (Exception exc)
            {
                IsApp.WriteException(exc, "Error in AnalyticsUpdateLastAccessedDate");
            }

            return (result);
        }

        /// <summary>
        /// Downloads a URL list from a fixed text file under COMPANY_URL. When the response is
        /// empty, it falls back to the QlmWebServices option, whose own default is a second
        /// text-file URL. Proxy credentials are sent only when proxying is on and a user name is
        /// set; otherwise empty strings go out. strErrors is cleared and then replaced by the
        /// download's error text.
        /// </summary>
        public static string GetQlmWebServiceUrl(ref string strErrors)
        {
            string fileUrl = String.Format("{0}HCL/qlmserviceurl.txt", COMPANY_URL);

            String defaultServiceURLs = QlmApp.qlmOptions.GetAttributeValue(QlmApp.XML_QLM_WEBSERVICES, String.Format("{0}HCL/qlmservice.txt", COMPANY_URL));
            strErrors = string.Empty;
            String proxyUser = String.Empty;
            String proxyPwd = String.Empty;
            String proxyDomain = String.Empty;
            if (QlmProxyData.proxyData != null)
            {
                if (QlmProxyData.proxyData.UseProxy)
                {
                    if (!String.IsNullOrEmpty(QlmProxyData.proxyData.ProxyUser))
                    {
                        proxyUser = QlmProxyData.proxyData.ProxyUser;
                        proxyDomain = QlmProxyData.proxyData.ProxyDomain;
                        // The stored proxy password is kept encrypted with ISGUIDE and is
                        // decrypted only for this request.
                        proxyPwd = IsUtils.IsCrypt.Decrypt(QlmProxyData.proxyData.ProxyPwd, ISGUIDE);
                    }
                }
            }
            String urls = QlmLicenseLib.IsLicense.GetResponseFromURL(fileUrl, proxyUser, proxyPwd, proxyDomain, out strErrors);
            if (urls.Length == 0)
                urls = defaultServiceURLs;
            return (urls);
        }

        /// <summary>
        /// Compares the running version with the latest version the server reports: with
        /// SOFTWARE_VERSION "12.1" and a reply of "12.2", 12.2 &gt; 12.1 gives true. An empty reply
        /// copies thisVersion into lastVersion, so the comparison is false and error carries the
        /// server message. A malformed version string throws inside the try and yields false.
        /// </summary>
        public static bool CheckForUpdates(ref Version thisVersion, ref Version lastVersion, ref String downloadUrl, ref String notes, ref String error)
        {
            bool hasUpdate = false;

            String result = String.Empty;
            error = String.Empty;
            String message = String.Empty;

            try
            {
                thisVersion = new Version(IsApp.SOFTWARE_VERSION);
                message = String.Empty;

                // Copies the current proxy settings onto LicenseCheck before the request goes out.
                SetupProxyServer();
                result = LicenseCheck.GetLatestVersion(string.Empty, PRODUCT_ID, MAJOR_VERSION, MINOR_VERSION,
                    out downloadUrl, out notes, out message);

                if (result.Length > 0)
                {
                    lastVersion = new Version(result);
                }
                else
                {
                    error = message;
                    lastVersion = thisVersion;

                    QlmApp.WriteError("Error in QlmApp.CheckForUpdates: " + message);
                }

                if (lastVersion > thisVersion)
                    hasUpdate = true;
            }
            catch (Exception exc)
            {
                WriteException(exc, String.Format("Error in checking for version updates. Current version: {0}. ServiceResult: {1}",
                    SOFTWARE_VERSION, result));
                hasUpdate = false;
            }

            return (hasUpdate);
        }

        /// <summary>
        /// Same flow as the overload above, but it asks for the version that this activation key
        /// and computer key are eligible for. On an empty reply, QlmLicense.ParseResults turns the
        /// server message into the text placed in error, instead of passing the raw reply through.
        /// </summary>
        public static bool CheckForUpdates(String activationKey, String computerKey, ref Version thisVersion, ref Version lastVersion, ref String downloadUrl, ref String notes, ref String error)
        {
            bool hasUpdate = false;

            String result = String.Empty;
            error = String.Empty;
            String message = String.Empty;

            try
            {
                thisVersion = new Version(IsApp.SOFTWARE_VERSION);
                message = String.Empty;

                SetupProxyServer();
                result = LicenseCheck.GetEligibleVersion(string.Empty, activationKey, computerKey, PRODUCT_ID, MAJOR_VERSION, MINOR_VERSION,
                    out result, out downloadUrl, out notes, out message);

                if (result.Length > 0)
                {
                    lastVersion = new Version(result);
                }
                else
                {
                    lastVersion = thisVersion;

                    QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                    ILicenseInfo licenseInfo = new LicenseInfo();
                    license.ParseResults(message, ref licenseInfo, ref error);
                    QlmApp.WriteError("Error in QlmApp.CheckForUpdates: " + error);
                }

                if (lastVersion > thisVersion)
                    hasUpdate = true;
            }
            catch (Exception exc)
            {
                WriteException(exc, String.Format("Error in checking for version updates. Current version: {0}. ServiceResult: {1}",
                    SOFTWARE_VERSION, result));
                hasUpdate = false;
            }

            return (hasUpdate);
        }

        /// <summary>
        /// Any status other than IS_LICENSE_FILE_VALID, including an exception, sets the license
        /// state to InvalidFile and sets the shared evaluation message. strMsg is written only on
        /// failure, so on success it keeps the caller's value. The logged code is 0 when
        /// ValidateFile threw before returning.
        /// </summary>
        public static bool CheckLicenseFile(ref String strMsg)
        {
            bool isFileValid = false;
            ulong fileStatus = 0;
            QlmLicense license = null;

            try
            {
                if (license == null)
                    license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);

                fileStatus = license.ValidateFile(String.Empty, ISGUIDE);
                if (fileStatus == QlmLicense.IS_LICENSE_FILE_VALID)
                    isFileValid = true;
            }
            catch (Exception exc)
            {
                WriteException(exc, "Error in validation of license file!");
                isFileValid = false;
            }

            if (!isFileValid)
            {
                strMsg = QlmServerUtilsResources.Res_Bad_LicenseDll;
                QlmApp.WriteError(String.Format("Unknown error code: {0} in validation of license file.", fileStatus));
                QlmApp.LicenseStatus = IsApp.ELicenseState.InvalidFile;
                IsApp.licenseEvaluationMessage = strMsg;
            }

            return (isFileValid);
        }

        public static XmlDocument GetDoc()
        {
            return (xmlDoc);
        }

        /// <summary>
        /// Appends the current UTC tick count after a pipe, so two calls with the same input give
        /// different ciphertexts. The legacy branch puts the key-provider key, the caller's
        /// encryptionKey, the data and the ticks into one pipe-separated plaintext and encrypts it
        /// with the key-provider key, so encryptionKey travels inside the text rather than serving
        /// as the cipher key. The newer branch encrypts data|ticks with encryptionKey.
        /// </summary>
        public static String EncryptData(String data, String encryptionKey)
        {
            DateTime dtNow = DateTime.UtcNow;

			if (UseNewEncryption)
			{
				return IsUtils.IsCrypt.Encrypt_New(data + "|" + dtNow.Ticks.ToString(), encryptionKey);
			}
			else
			{
				return IsUtils.IsCrypt.Encrypt(QlmLicenseLib.KeyProvider.GetKey(QlmLicenseLib.KeyProvider.GetKeyData()) + "|" + encryptionKey + "|" + data + "|" + dtNow.Ticks.ToString(), QlmLicenseLib.KeyProvider.GetKey(QlmLicenseLib.KeyProvider.GetKeyData()));
			}
        }

        /// <summary>
        /// Same two schemes as the overload above, but the caller chooses the branch instead of
        /// UseNewEncryption.
        /// </summary>
        public static String EncryptData(String data, String encryptionKey, bool newEncryption)
        {
            DateTime dtNow = DateTime.UtcNow;

            if (newEncryption == true)
            {
                return IsUtils.IsCrypt.Encrypt_New(data + "|" + dtNow.Ticks.ToString(), encryptionKey);
            }
            else
            {
                return IsUtils.IsCrypt.Encrypt(QlmLicenseLib.KeyProvider.GetKey(QlmLicenseLib.KeyProvider.GetKeyData()) + "|" + encryptionKey + "|" + data + "|" + dtNow.Ticks.ToString(), QlmLicenseLib.KeyProvider.GetKey(QlmLicenseLib.KeyProvider.GetKeyData()));
            }
        }

        /// <summary>
        /// Returns the LicenseInfo both on success and on a parse failure, and returns null only
        /// when results is null; hasErrors is set on every path. On success, data takes the
        /// computer key when it is non-empty, otherwise the activation key. An exception keeps the
        /// partly filled LicenseInfo and puts the message plus the raw results into output.
        /// </summary>
        public static ILicenseInfo ParseResults(String results, String encKey, bool saveLicenseXml, out String output, out String data, ref bool hasErrors)
        {
            output = String.Empty;
            data = String.Empty;
            ILicenseInfo licenseInfo = new LicenseInfo();

            try
            {
                if (results == null)
                {
                    hasErrors = true;
                    return (null);
                }

                QlmLicense QlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                string strMessage = string.Empty;

                if (QlmLicense.ParseResults(results, ref licenseInfo, ref strMessage))
                {
                    output = strMessage;
                    hasErrors = false;

                    if (licenseInfo.ComputerKey.Length > 0)
                        data = licenseInfo.ComputerKey;
                    else
                        data = licenseInfo.ActivationKey;
                }
                else
                {
                    output = strMessage;
                    hasErrors = true;
                }
            } 
            catch (Exception exc)
            {
                hasErrors = true;
                output = String.Format("Exception in parsing results. Error: {0}. Results: {1}",
                    exc.Message, results);
            }

            return (licenseInfo);
        }

        /// <summary>
        /// List form of ParseResults. Success adds the parser message and, if there is one, the
        /// warning, both with IMG_OK. A failure or an exception adds a single IMG_ERROR line. A
        /// null results value returns an empty list with hasErrors true.
        /// </summary>
        public static void ParseResults(String results, String encKey, bool saveLicenseXml, out List<OutputStatus> output,
            out String data, ref bool hasErrors)
        {
            output = new List<OutputStatus>();
            data = String.Empty;

            try
            {
                if (results == null)
                {
                    hasErrors = true;
                    return;
                }

                QlmLicense QlmLicense = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                ILicenseInfo licenseInfo = new LicenseInfo();
                String strMessage = string.Empty;

                if (QlmLicense.ParseResults(results, ref licenseInfo, ref strMessage))
                {
                    OutputStatus os = new OutputStatus(strMessage, IMG_OK);
                    output.Add(os);

                    if (licenseInfo.WarningMessage.Length > 0)
                    {
                        os = new OutputStatus(licenseInfo.WarningMessage, IMG_OK);
                        output.Add(os);
                    }

                    hasErrors = false;

                    if (licenseInfo.ComputerKey.Length > 0)
                        data = licenseInfo.ComputerKey;
                    else
                        data = licenseInfo.ActivationKey;
                }
                else
                {
                    OutputStatus os = new OutputStatus(strMessage, IMG_ERROR);
                    output.Add(os);

                    hasErrors = true;
                }
            }
            catch (Exception exc)
            {
                OutputStatus os = new OutputStatus(String.Format("Exception in parsing results. Error: {0}. Results: {1}",
                    exc.Message, results), IMG_ERROR);

                output.Add(os);
                hasErrors = true;
            }
        }

        /// <summary>
        /// Passes an empty string as the second argument of the wider overload. The lists go by ref
        /// from this method's own parameters, so the caller sees items added to its lists but not a
        /// replacement list.
        /// </summary>
        public static void ParseAllResults(String results, String encKey, bool saveLicenseXml, ArrayList output,
            ArrayList imageIndex, out String data, ref bool hasErrors)
        {
            ParseAllResults(results, string.Empty, encKey, saveLicenseXml, ref output, ref imageIndex, out data, ref hasErrors);
        }

        /// <summary>
        /// Copies QlmProxyData onto LicenseCheck; with no proxy data, nothing changes. When
        /// UseProxy is false or no user is set, the user, domain and password already on
        /// LicenseCheck are left as they were. The host and port are reset only when UseProxyHost
        /// is false.
        /// </summary>
        public static void SetupProxyServer()
        {
            if (QlmProxyData.proxyData != null)
            {
                LicenseCheck.UseProxy = QlmProxyData.proxyData.UseProxy;
                if (QlmProxyData.proxyData.UseProxy)
                {
                    if (!String.IsNullOrEmpty(QlmProxyData.proxyData.ProxyUser))
                    {
                        LicenseCheck.ProxyUser = QlmProxyData.proxyData.ProxyUser;
                        LicenseCheck.ProxyDomain = QlmProxyData.proxyData.ProxyDomain;
                        String strPwd = IsUtils.IsCrypt.Decrypt(QlmProxyData.proxyData.ProxyPwd, ISGUIDE);
                        LicenseCheck.ProxyPassword = strPwd;
                    }
                }

                LicenseCheck.UseProxyHost = QlmProxyData.proxyData.UseProxyHost;
                if (QlmProxyData.proxyData.UseProxyHost)
                {
                    LicenseCheck.ProxyHost = QlmProxyData.proxyData.ProxyHost;
                    if (!String.IsNullOrEmpty(QlmProxyData.proxyData.ProxyPort))
                    {
                        // int.TryParse sets port to 0 on failure, overwriting the -1 start, so
                        // "80a" gives 0 and "8080" gives 8080. An empty port string skips this
                        // block, and the previous port stays in place.
                        int port = -1;
                        int.TryParse(QlmProxyData.proxyData.ProxyPort, out port);
                        LicenseCheck.ProxyPort = port;
                    }
                }
                else
                {
                    LicenseCheck.ProxyHost = String.Empty;
                    LicenseCheck.ProxyPort = -1;
                }
            }
        }

        /// <summary>
        /// Edits the executable's config file as raw XML. It makes sure that a userSettings section
        /// exists as the first child of configuration and holds a QlmLicenseLib.My.MySettings
        /// element. If no QlmWebServices setting exists, it adds one with the company service-file
        /// URL and service set to false. Errors are logged, not thrown.
        /// </summary>
        public static void UpdateConfig1()
        {
            try
            {
                System.Configuration.Configuration udataConfig;
                String file;

                udataConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                file = udataConfig.FilePath;
                if ((file.Length > 0) && (System.IO.File.Exists(file)))
                {
                    XmlDocument xmlDoc = IsUtils.IsXmlUtils.LoadDocument(file);

                    XmlNode node2 = null;
                    XmlNode node1 = null;
                    node1 = IsUtils.IsXmlUtils.SelectSingleNode(xmlDoc, xmlDoc, IsUtils.IsXmlUtils.XML_SECTION_CONFIGURATION, true);
                    node2 = IsUtils.IsXmlUtils.SelectSingleNode(xmlDoc, node1, IsUtils.IsXmlUtils.XML_SECTION_USERSETTINGS, false);
                    if (node2 == null)
                    {
                        node2 = xmlDoc.CreateElement(IsUtils.IsXmlUtils.XML_SECTION_USERSETTINGS);

                        // Inserting before the current first child, or appending when
                        // configuration has no children, puts userSettings first.
                        XmlNode aNode = node1.FirstChild;
                        if (aNode != null)
                            node1.InsertBefore(node2, aNode);
                        else
                            node1.AppendChild(node2);
                    }

                    XmlNode node3 = IsUtils.IsXmlUtils.SelectSingleNode(xmlDoc, node2, "QlmLicenseLib.My.MySettings", false);
                    if (node3 == null)
                    {
                        // The lookup runs again with the flag set to true, relying on that flag to
                        // produce the element the previous lookup did not find; the name and
                        // serializeAs attributes are added only to this new element.
                        node3 = IsUtils.IsXmlUtils.SelectSingleNode(xmlDoc, node2, "QlmLicenseLib.My.MySettings", true);
                        IsUtils.IsXmlUtils.AddStringAttribute(xmlDoc, node3, "name", "QlmLicenseLibWizard");
                        IsUtils.IsXmlUtils.AddStringAttribute(xmlDoc, node3, "serializeAs", "String");
                    }

                    // The XPath searches the whole document, so a QlmWebServices setting anywhere
                    // in the file prevents another one from being added under MySettings.
                    XmlNodeList nlist = xmlDoc.SelectNodes("//setting[@name='QlmWebServices']");
                    if ((nlist == null) || (nlist.Count <= 0))
                    {
                        XmlElement nlistItem = xmlDoc.CreateElement("setting");
                        {
                            IsUtils.IsXmlUtils.AddStringAttribute(xmlDoc, nlistItem, "name", "QlmWebServices");
                            IsUtils.IsXmlUtils.AddStringAttribute(xmlDoc, nlistItem, "serializeAs", "String");
                            IsUtils.IsXmlUtils.AddStringAttribute(xmlDoc, nlistItem, "value",
                                String.Format("{0}HCL/qlmservice.txt", IsApp.COMPANY_URL));
                            IsUtils.IsXmlUtils.AddBoolAttribute(xmlDoc, nlistItem, "service", false);
                        }

                        node3.AppendChild(nlistItem);
                    }

                    // The configuration object is saved first, and the raw XML below is then
                    // written to the same path, so the hand-edited document is what ends up on
                    // disk.
                    udataConfig.Save();

                    // The indented XML is rendered to a string first and then written raw into the
                    // file; UTF8Encoding(false) writes no byte order mark.
                    System.IO.StringWriter sw = new System.IO.StringWriter();
                    UTF8Encoding utf8Encoding = new UTF8Encoding(false);
                    XmlTextWriter xmlWriter = new XmlTextWriter(sw);
                    xmlWriter.Formatting = System.Xml.Formatting.Indented;
                    xmlDoc.Save(xmlWriter);
                    String strResult = sw.ToString();

                    using (XmlTextWriter textWriter = new XmlTextWriter(file, utf8Encoding))
                    {
                        textWriter.WriteRaw(strResult);
                    }
                }
            }
            catch (Exception exc)
            {
                WriteException(exc, "Error in saving web service URL to config!");
            }
        }

        /// <summary>
        /// For each section in the user-settings group of the entry assembly's config (e.g.
        /// app.dll.config next to app.dll), adds a copy to the executable's config if that config
        /// has no section of the same name; existing sections are kept as they are. Each copy is a
        /// new instance of the same section type holding the source's raw XML. The result is saved
        /// in Full mode with a forced write, and any failure, including a missing group, is logged.
        /// </summary>
        public static void UpdateConfig()
        {
            try
            {
                System.Configuration.Configuration udataConfig;
                Assembly assembly;
                System.Configuration.Configuration sharedConfig;
                String file = String.Empty;
                System.Configuration.ConfigurationSectionGroup sharedConfigSections = null, udataConfigSections = null;

                udataConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);

                file = udataConfig.FilePath;
                assembly = System.Reflection.Assembly.GetEntryAssembly();

                sharedConfig = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(
                    new System.Configuration.ExeConfigurationFileMap() { ExeConfigFilename = (assembly.Location) + ".config" },
                    System.Configuration.ConfigurationUserLevel.None);

                if ((file.Length > 0) && (System.IO.File.Exists(file)))
                {
                    udataConfigSections = udataConfig.SectionGroups[GROUP_USERSETTINGS];
                    sharedConfigSections = sharedConfig.SectionGroups[GROUP_USERSETTINGS];

                    foreach (System.Configuration.ConfigurationSection section in sharedConfigSections.Sections)
                    {
                        if (udataConfigSections.Sections[section.SectionInformation.Name] == null)
                        {
                            var copy = (System.Configuration.ConfigurationSection)Activator.CreateInstance(section.GetType());
                            copy.SectionInformation.SetRawXml(section.SectionInformation.GetRawXml());
                            udataConfig.SectionGroups[GROUP_USERSETTINGS].Sections.Add(section.SectionInformation.Name, copy);
                        }
                    }
                    udataConfig.SaveAs(file, System.Configuration.ConfigurationSaveMode.Full, true);
                }
            }
            catch (Exception exc)
            {
                WriteException(exc, "Error in UpdateConfig saving to file!");
            }
        }

        /// <summary>
        /// True for null or empty, or for a value that equals QLM_EMAIL_NONE, ignoring case and
        /// surrounding whitespace.
        /// </summary>
        public static bool IsEmailNone(String email)
        {
            if (String.IsNullOrEmpty(email) || String.Compare(email.Trim(), QLM_EMAIL_NONE, true) == 0)
                return (true);
            return (false);
        }

        /// <summary>
        /// A loose check on the lowercased URL by host substrings, one of which is localhost. With
        /// internalUse true or an empty URL, it returns false.
        /// </summary>
        public static bool IsDemoLicenseServer(String url, bool internalUse)
        {
            if (!String.IsNullOrEmpty(url))
            {
                if (!internalUse)
                {
                    if ((url.ToLower().Contains("legacyhost")) ||
                        (url.ToLower().Contains("demohost.example")) ||
                        (url.ToLower().Contains("localhost")))
                        return (true);
                }
            }

            return (false);
        }

        /// <summary>
        /// Created on first read with fixed constructor flags; the setter replaces the instance
        /// that every method here reaches through this property.
        /// </summary>
        public static QLM.Internal.LicenseCheck LicenseCheck
        {
            get
            {
                if (licenseCheck == null)
                    licenseCheck = new QLM.Internal.LicenseCheck(true, false, true);

                return (licenseCheck);
            }
            set
            {
                licenseCheck = value;
            }
        }
        /// <summary>
        /// True only when the lowercased email contains a fixed host substring; null or empty
        /// returns false.
        /// </summary>
        public static bool IsBratelorData(String email)
        {
            if (!string.IsNullOrEmpty(email))
            {
                if (email.ToLower().Contains("makerhost.example"))
                    return (true);
            }

            return (false);
        }

        /// <summary>
        /// Exact, case-insensitive match against each known demo endpoint, plus the prefix test on
        /// the lowercased URL. A null url compares as unequal to every constant and then throws
        /// NullReferenceException at ToLower.
        /// </summary>
        public static bool IsDemoLicenseServer(String url)
        {
            if ((String.Compare(url, QLM2_FREE_SERVER_URL, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD1, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD2, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_1, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_2, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_3, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_4, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_5, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_6, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_7, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_8, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL_OLD3_9, true) == 0) ||
                (String.Compare(url, QLM2_FREE_SERVER_URL1, true) == 0) ||
                (url.ToLower().StartsWith(QLM2_FREE_SERVER_URL_ALT1)))
            {
                return (true);
            }

            return (false);
        }
    }
}
