/*
 * Holds the licensing server utilities' shared state in static fields and routes license work
 * through one lazily created QLM.Internal.LicenseCheck object. Initialize must run first: it fills
 * the IsApp identity fields, opens the event log and loads qlmOptions, which the version checks
 * and the service URL lookup then read. License keys are written to and read back from the
 * registry. CheckLicenseEx turns a validation into an IsApp license state and the feature flags,
 * and the update and URL calls copy the stored proxy settings before they contact the server.
 * Server XML responses become message and image-index lists, optionally saving a license file
 * under the user directory, while smaller helpers classify themes, demo servers and emails and
 * merge user configuration files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using ConfigurationSection = System.Configuration.ConfigurationSection;
using System.IO;
using System.Reflection;
using System.Xml;
using IsUtils;
using QlmLicenseLib;

namespace QlmServerUtils;

#region QlmApp

/// <summary>
/// functions and definitions common to all QLM and QLM utility programs.
/// </summary>
public class QlmApp : IsApp
{
    #region Declaration Section

    /// <summary>
    /// Category name passed to the event log when Initialize fails.
    /// </summary>
    private const string ClassName = "QlmApp";

    public const string IS_APP_FILENAME = "products.xml";
    // The elements of a server result that the result parsers read: the result block is the document's root
    // element; "result", "warning" and "error" are the elements Brilanor.IsResult writes; "ComputerKey" as the
    // server writes it.
    private const string IS_RESULTS_BLOCK_NAME = "/*";
    private const string IS_FEATURE_ENABLED_NAME = "result";
    private const string IS_WARNING_MESSAGE_NAME = "warning";
    private const string IS_ERROR_MESSAGE_NAME = "error";
    private const string IS_COMPUTER_KEY_NAME = "ComputerKey";
    /// <summary>
    /// Image indices that the result parsers pair with each message: IMG_OK for results and
    /// returned keys, and IMG_ERROR for error elements and parse exceptions. IMG_WARNING is set
    /// only by ParseAllResults, for warning elements.
    /// </summary>
    public const int IMG_OK = 0;
    public const int IMG_WARNING = 1;
    public const int IMG_ERROR = 2;

    public const string SYSTRAY_EXE_NAME = @"GarmeFen.exe";
    public const string QLM_AGENT_SERVICE = "QlmAgentSvcNetCore";

    /// <summary>
    /// Backing store of ProductsFile; it starts empty and is changed only through the property
    /// setter.
    /// </summary>
    private static string productsFile = string.Empty;
    /// <summary>
    /// Handed back as is by GetDoc; starts null.
    /// </summary>
    private static XmlDocument xmlDocument = null;

    /// <summary>
    /// Created and loaded by Initialize. GetQlmWebServiceUrl reads it without a null check, so
    /// calling that method before Initialize throws a NullReferenceException.
    /// </summary>
    public static QlmOptions qlmOptions;

    public static string ProductsFile
    {
        get { return productsFile; }
        set { productsFile = value; }
    }
    /// <summary>
    /// One product manager instance built by the static initializer and shared by every caller of
    /// this class.
    /// </summary>
    public static QlmProductMgr productMgr = new QlmProductMgr();

    /// <summary>
    /// Feature flags set by CheckLicenseEx after a successful validation. A failed check leaves
    /// them at the values from the last successful check, or false if none has succeeded.
    /// </summary>
    public static bool qlmProEnabled = false;
    public static bool qlmEntEnabled = false;
    public static bool qlmDocProtectionEnabled = false;
    public static bool qlmExpressEnabled = false;

    /// <summary>
    /// Use client culture for user's formats. 
    /// </summary>
    public static bool UseClientCulture
    {
        get { return useClientCulture; }
        set { useClientCulture = value; }
    }

    private static QLM.Internal.LicenseCheck licenseCheck = null;

    /// <summary>
    /// license library object. all processing is done through this
    /// </summary>
    public static QLM.Internal.LicenseCheck LicenseCheck
    {
        get
        {
            // Created on first read with the arguments true, false, true, then shared. Assigning
            // through the setter replaces the instance that every later caller uses, together with
            // the keys and proxy values stored on it.
            if (licenseCheck == null)
                licenseCheck = new QLM.Internal.LicenseCheck(true, false, true);
            return licenseCheck;
        }
        set { licenseCheck = value; }
    }

    /// <summary>
    /// QLM default ws version, can be changed while development
    /// </summary>
    public static string DefaultEngineVersion
    {
        get { return defaultEngineVersion; }
        set { defaultEngineVersion = value; }
    }
    public static bool EnableMultiByte
    {
        get { return enableMultiByte; }
        set { enableMultiByte = value; }
    }

    /// <summary>
    /// Bit values passed to LicenseCheck.IsFeatureEnabled in CheckLicenseEx. Each is a separate
    /// power of two, so one license can carry several at once.
    /// </summary>
    public const int FEATURE_QLM_PRO = 0x01;
    public const int FEATURE_QLM_ENT = 0x02;
    public const int FEATURE_QLM_DOC = 0x04;
    public const int FEATURE_QLM_SDK = 0x08;

    //demo only
    private static string[] demoActivationKeys = [
        @"https://vendor.example/demo/QlmLicenseServer/qlmservice.asmx",
        @"https://qlmdemo.example"
        ];

    /// <summary>
    /// While false, the two-argument EncryptData takes the IsCrypt.Encrypt branch; the
    /// three-argument overload ignores this field and uses its own flag.
    /// </summary>
    private static bool useNewEncryption = false;
    private static bool useClientCulture = false;
    private static bool enableMultiByte = true;

    /// <summary>
    /// Backing value of DefaultEngineVersion, which starts as an endpoint URL rather than a version
    /// number.
    /// </summary>
    private static string defaultEngineVersion = @"https://licensing.example/qlmdemo/QlmLicenseServerNetCore/api/v1/QlmApi";

    /// <summary>
    /// Exact theme names that ThemeDarkness compares without regard to case before it falls back to
    /// substring rules.
    /// </summary>
    private static string[] darkThemes = { "cdark" };
    private static string[] mediumThemes = { "cyellowish", "kodexpink", "mxsilvr" };
    private static string[] lightThemes = { "cyanbluish" };

    /// <summary>
    /// Shared numeric settings with public defaults of 10, 10 and 5; any caller can change them for
    /// the whole process.
    /// </summary>
    public static int dashboardRecentOrders = 10;

    public static int dashboardUpcomingRenewals = 10;

    public static int activeCustomerThreshold = 5;


    #endregion

    #region Constructor

    /// <summary>
    /// contruct QlmApp
    /// </summary>
    public QlmApp()
    {

    }

    /// <summary>
    /// Sets the product identity used by the IsApp logging and registry helpers, then the event
    /// log, base initialization and options. On any exception it returns false with errorMsg
    /// describing the failure; logLevel goes straight to the IsEventLog constructor.
    /// </summary>
    public static bool Initialize(int logLevel, ref string errorMsg)
    {
        errorMsg = string.Empty;
        bool bRet = false;
        try
        {
            // These assignments come first because the event log below is built from LOG_FILE and
            // EVENT_LOG_SOURCE, and the registry methods later combine PRODUCT_NAME into their key
            // path. SOFTWARE_VERSION becomes "major.minor", for example 6.2 when the library
            // reports 6 and 2; CheckForUpdates later parses that string with System.Version.
            IsApp.PRODUCT_NAME = "QlmCore";
            PRODUCT_ID = 3;
            MAJOR_VERSION = QLM.Internal.LicenseCheck.QlmMajorVersion;
            MINOR_VERSION = QLM.Internal.LicenseCheck.QlmMinorVersion;
            IsApp.SOFTWARE_VERSION = string.Format("{0}.{1}", IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION);
            IsApp.LOG_FILE = @"QlmWebService.log";
            EXE_NAME = @"QlmCore";
            QlmApp.HELP_FILE = "QlmServerUtils.htm";
            IsApp.EVENT_LOG_SOURCE = "QlmCore";

            // Created before IsApp.Initialize and before the options load, so the catch block can
            // write exceptions from either step through it.
            m_evtLog = new IsEventLog(LOG_FILE, EVENT_LOG_SOURCE, logLevel);
            IsApp.m_evtLog.LogToNTEventLog = true;

            bRet = IsApp.Initialize();

            qlmOptions = new QlmOptions();
            qlmOptions.Load();
            bRet = true;
        }
        catch (Exception ex)
        {
            errorMsg = String.Format("*** QlmApp.Initialize Error.***  Message: {0}. COM StackTrace: {1}",
                ex.Message, ex.StackTrace);
            // The check covers exceptions thrown before the log above was created.
            if (m_evtLog != null)
                m_evtLog.WriteException(ex, errorMsg, 65, ClassName);
        }
        return bRet;
    }
    #endregion

    #region Public Functions

    /// <summary>
    /// Returns the shared document reference itself, not a copy, so changes one caller makes are
    /// seen by every other caller.
    /// </summary>
    public static System.Xml.XmlDocument GetDoc()
    {
        return xmlDocument;
    }

    /// <summary>
    /// save license key and computer key
    /// </summary>
    /// <param name="activationKey"></param>
    /// <param name="computerKey"></param>
    /// <returns></returns>
    public static bool RegisterLicense(string activationKey, string computerKey)
    {
        // Writes both keys under LocalMachine, creating the key path when it is missing, then
        // under CurrentUser only when that key already exists. It returns true when either write
        // succeeds. Registry failures are logged and swallowed, and the in-memory keys are updated
        // at the end whatever the registry outcome.
        Microsoft.Win32.RegistryKey ke = null;
        string strKeyName = null;
        bool bRet = false;

        ke = Microsoft.Win32.Registry.LocalMachine;
        // Path.Combine joins the three parts with the platform separator, giving
        // KEY_NAME\MANUFACTURER_NAME\PRODUCT_NAME on Windows, the nested subkey form the registry
        // uses.
        strKeyName = Path.Combine(IsApp.KEY_NAME, IsApp.MANUFACTURER_NAME);
        strKeyName = Path.Combine(strKeyName, IsApp.PRODUCT_NAME);

        try
        {
            Microsoft.Win32.RegistryKey keyIsL = null;
            keyIsL = ke.OpenSubKey(strKeyName, true);
            if (keyIsL == null)
            {
                // Creating a subkey under LocalMachine needs write access to that hive; without it
                // the call throws and the catch below logs the failure.
                keyIsL = ke.CreateSubKey(strKeyName);
            }

            // A using statement accepts a null resource and simply skips disposal, so the null
            // check inside is still needed before values are written.
            using (keyIsL)
            if (keyIsL != null)
            {
                // The computer key goes under the IsApp.LICENSEKEY value name and the activation
                // key under IsApp.ACTIVATIONKEY; GetRegisteredLicense reads the same two names
                // back.
                keyIsL.SetValue(IsApp.ACTIVATIONKEY, activationKey);
                keyIsL.SetValue(IsApp.LICENSEKEY, computerKey);
                bRet = true;
            }
        }
        catch (Exception ex)
        {
            // Only the length of the computer key is logged, never its text; the length is 0 when
            // the key is null or whitespace.
            int l = 0;
            if (!string.IsNullOrWhiteSpace(computerKey))
                l = computerKey.Length;
            IsApp.WriteException(ex, String.Format("RegisterLicense. Computer Key Length:{0}", l),
                85, "Registry");
        }
        try
        {
            Microsoft.Win32.RegistryKey keyIsL = null;
            // Unlike the LocalMachine pass, this pass does not create the key, so a user who never
            // had it gets no CurrentUser copy.
            keyIsL = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strKeyName, true);
            using (keyIsL)
            if (keyIsL != null)
            {
                keyIsL.SetValue(IsApp.ACTIVATIONKEY, activationKey);
                keyIsL.SetValue(IsApp.LICENSEKEY, computerKey);
                bRet = true;
            }
        }
        catch (Exception ex)
        {
            int l = 0;
            if (!string.IsNullOrWhiteSpace(computerKey))
                l = computerKey.Length;
            IsApp.WriteException(ex, String.Format("RegisterLicense. Computer Key Length:{0}", l),
                90, "Registry");
        }

        // Runs even when both registry writes failed, so the process keeps using the new keys for
        // the rest of its run and CheckLicenseEx validates them on its next call.
        IsApp.appActivationKey = activationKey;
        IsApp.appLicenseKey = computerKey;
        LicenseCheck.ComputerKey = computerKey;
        LicenseCheck.ActivationKey = activationKey;

        return bRet;
    }

    /// <summary>
    /// uses keyname and newLicense to return a result (true/false, error/results
    /// try local machine first
    /// </summary>
    /// <param name="activationKey"></param>
    /// <param name="computerKey"></param>
    /// <returns></returns>
    public static bool GetRegisteredLicense(
        out string activationKey, out string computerKey)
    {
        // Reads both values from LocalMachine, then from CurrentUser, and any value found in the
        // second pass replaces the first, so a per-user copy wins. Example: if LocalMachine holds
        // activation key A and CurrentUser holds B, the result is B with true. With neither key
        // present, both outputs stay empty and it returns false. Read errors are logged and
        // treated as not found.
        Microsoft.Win32.RegistryKey ke = null;
        string strKeyName = null;
        object o;
        bool bRet = false;

        activationKey = string.Empty;
        computerKey = string.Empty;

        strKeyName = Path.Combine(IsApp.KEY_NAME, IsApp.MANUFACTURER_NAME);
        strKeyName = Path.Combine(strKeyName, IsApp.PRODUCT_NAME);

        try
        {
            ke = Microsoft.Win32.Registry.LocalMachine;

            Microsoft.Win32.RegistryKey keyIsL = null;
            keyIsL = ke.OpenSubKey(strKeyName, false);
            using (keyIsL)
            if (keyIsL != null)
            {
                // Values are converted with ToString, so a non-string registry value still yields
                // text.
                o = keyIsL.GetValue(IsApp.LICENSEKEY);
                if (o != null)
                {
                    computerKey = o.ToString();
                    bRet = true;
                }
                o = keyIsL.GetValue(IsApp.ACTIVATIONKEY);
                if (o != null)
                {
                    activationKey = o.ToString();
                    bRet = true;
                }
            }

        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format("GetRegisteredLicense"),
                95, "Registry");
        }

        try
        {
            ke = Microsoft.Win32.Registry.CurrentUser;

            Microsoft.Win32.RegistryKey keyIsL = null;
            keyIsL = ke.OpenSubKey(strKeyName, false);
            using (keyIsL)
            if (keyIsL != null)
            {

                o = keyIsL.GetValue(IsApp.LICENSEKEY);
                if (o != null)
                {
                    computerKey = o.ToString();
                    bRet = true;
                }
                o = keyIsL.GetValue(IsApp.ACTIVATIONKEY);
                if (o != null)
                {
                    activationKey = o.ToString();
                    bRet = true;
                }
            }

        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format("GetRegisteredLicense"),
                100, "Registry");
        }

        return bRet;
    }

    /// <summary>
    /// get the folder for the current user
    /// </summary>
    /// <returns></returns>
    public static string GetApplicationDataFolder()
    {
        // Builds the per-user roaming folder path: the ApplicationData folder followed by
        // MANUFACTURER_NAME and PRODUCT_NAME. It only combines strings and does not create or
        // check the folder.
        return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                IsApp.MANUFACTURER_NAME), IsApp.PRODUCT_NAME);
    }

    /// <summary>
    /// demo only
    /// </summary>
    /// <param name="licenseKey"></param>
    /// <returns></returns>
    static bool IsDemoActivationKey(string licenseKey)
    {
        // Compares the key against each entry of demoActivationKeys, first without regard to case
        // and then with CompareTo, and any match returns true. A null key passes the first compare
        // as a mismatch, then throws at CompareTo; CheckLicenseEx's catch turns that into a false
        // result.
        foreach (string u in demoActivationKeys)
        {
            if (String.Compare(u, licenseKey, true) == 0)
                return true;

            if (licenseKey.CompareTo(u) != 0)
                continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// license check 
    /// </summary>
    /// <param name="licenseKey"></param>
    /// <param name="strComputerID"></param>
    /// <param name="strMac"></param>
    /// <param name="eType"></param>
    /// <param name="strMsg"></param>
    /// <returns></returns>
    public static bool CheckLicenseEx(ref string licenseKey, string strComputerID,
        ref string strMac, ref MelleVio.ELicenseType eType,
        ref string strMsg)
    {
        // Validates the license held by LicenseCheck and maps the outcome to
        // IsApp.m_eLicenseStatus, the feature flags and IsApp.licenseEvaluationMessage. It returns
        // true only when ValidateQlmLicense succeeds, and on success licenseKey is replaced with
        // the activation key actually validated. strMsg receives the library's message. Exceptions
        // are logged and give false.
        bool bRet = false;

        try
        {
            // Set first so that the demo rejection below, and an exception thrown before a later
            // assignment, leave the status at LicenseInvalid.
            IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseInvalid;

            // The key already on LicenseCheck, for example one stored by RegisterLicense, takes
            // precedence; the caller's licenseKey is used only when LicenseCheck has none.
            if (string.IsNullOrEmpty(LicenseCheck.ActivationKey))
            {
                LicenseCheck.ActivationKey = licenseKey;
            }
            IsApp.ActivationKey = LicenseCheck.ActivationKey;

            // Keys listed in demoActivationKeys are refused before validation. The error is logged
            // and false is returned without touching strMsg, the evaluation message or the feature
            // flags.
            if (IsDemoActivationKey(LicenseCheck.ActivationKey))
            {
                IsApp.WriteError(String.Format("\nThis endpoint cannot process the request, as this request comes from a de-commissioned website (www.legacy-vendor.example) or one of the older demos. Please use the new endpoint URLs listed in the Server Endpoint Address help file."), 80, "License");
                return false;
            }


            bool bSubscriptionRequired = false;
            // Set on the shared LicenseCheck before every validation, so it also stays true for
            // any later use of that object.
            LicenseCheck.EvaluationPerUser = true;
            if (LicenseCheck.ValidateQlmLicense(ref bSubscriptionRequired, ref strMsg))
            {
                IsApp.LicenseKey = LicenseCheck.ComputerKey;
                IsApp.ActivationKey = LicenseCheck.ActivationKey;

                // The branches are checked in order. An evaluation license reports LicenseEvalOK
                // even when bSubscriptionRequired came back true, and only a non-evaluation
                // license that requires a subscription reports LicenseNeedsActivation.
                if (LicenseCheck.IsEvaluation)
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseEvalOK;
                }
                else if (bSubscriptionRequired)
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseNeedsActivation;
                }
                else
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseOK;
                }
                bRet = true;

                licenseKey = LicenseCheck.ActivationKey;

                // Pro is enabled by either the Pro or the Enterprise bit, and Express only when
                // none of Pro, document protection and Enterprise is enabled. Example: a license
                // with only FEATURE_QLM_ENT set gives qlmProEnabled and qlmEntEnabled true and
                // qlmExpressEnabled false, while a license with only FEATURE_QLM_SDK set gives
                // Express.
                qlmProEnabled = LicenseCheck.IsFeatureEnabled(
                    FEATURE_QLM_PRO) || LicenseCheck.IsFeatureEnabled(
                    FEATURE_QLM_ENT);
                qlmDocProtectionEnabled = LicenseCheck.IsFeatureEnabled(FEATURE_QLM_DOC);
                qlmEntEnabled = LicenseCheck.IsFeatureEnabled(FEATURE_QLM_ENT);
                qlmExpressEnabled = !qlmProEnabled && !qlmDocProtectionEnabled && !qlmEntEnabled;
            }
            else
            {
                // The first matching case wins, so an expired evaluation that also exceeded its
                // instances is reported as LicenseExpired. Expiry counts only for evaluation or
                // subscription licenses, and any failure not listed here ends as LicenseInvalid.
                if (LicenseCheck.NoLicenseKeyFound)
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseNotSet;
                }
                else if ((LicenseCheck.IsEvaluation || LicenseCheck.IsSubscription) && LicenseCheck.LicenseExpired)
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseExpired;
                }
                else if (IsMiscPT.IsTrue((int)LicenseCheck.LicenseStatus, (int)ELicenseStatus.EKeyExceededAllowedInstances))
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseExceededAllowedInstances;
                }
                else if (
                    LicenseCheck.ServerErrorCode ==
                     EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded)
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseOffline;
                }
                else
                {
                    IsApp.m_eLicenseStatus = IsApp.ELicenseState.LicenseInvalid;
                }
            }
            // Both branches end here, so IsApp.ActivationKey and licenseEvaluationMessage reflect
            // this call whether it succeeded or failed.
            IsApp.ActivationKey = LicenseCheck.ActivationKey;
            IsApp.licenseEvaluationMessage = strMsg;
            // The log records the key's length, not its text, along with the computer ID, the
            // resulting status and the message.
            IsApp.WriteInformation(String.Format(
                "CheckLicenseEx. Activation Key Length: {0}. Computer ID: {1}. Status: {2}. Message: {3}",
                string.IsNullOrEmpty(licenseKey) ? 0 : licenseKey.Length, strComputerID,
                IsApp.m_eLicenseStatus, strMsg), 5, "License");
        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format("CheckLicenseEx"),
                35, "License");
            bRet = false;
        }

        return bRet;
    }

    /// <summary>
    /// Update Last Accessed Date of Portal Users
    /// </summary>
    /// <returns></returns>
    public static bool AnalyticsUpdateLastAccessedDate()
    {
        bool bRet = false;

        try
        {
            // Exceptions from the library call are logged and reported as false, the same as a
            // failed update.
            bRet = LicenseCheck.AnalyticsUpdateLastAccessedDate();
        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format("AnalyticsUpdateLastAccessedDate"),
                35, "AnalyticsUpdateLastAccessedDate");
        }

        return bRet;
    }

    /// <summary>
    /// Get the QLM server web service URL.
    /// </summary>
    /// <param name="strErrors"></param>
    /// <returns></returns>
    public static string GetQlmWebServiceUrl(ref string strErrors)
    {
        // Asks the company site's service endpoint for the current URL and falls back to the
        // qlmserviceurl option. Example: with COMPANY_URL set to X, it requests X followed by
        // /qlmservice.asmx. If the reply is null or empty, it returns the option, whose default is
        // X followed by /QlmLicenseServerNetCore.
        string brilaNorUrlDefValue = IsApp.COMPANY_URL + "/qlmservice.asmx";
        string brilaNorUrl = qlmOptions.GetAttributeValue("qlmserviceurl",
            IsApp.COMPANY_URL + "/QlmLicenseServerNetCore");

        // strErrors is cleared here and later overwritten by the out argument of
        // GetResponseFromURL.
        strErrors = string.Empty;
        string proxyUser = string.Empty;
        string proxyDomain = string.Empty;
        string proxyPwd = string.Empty;

        // Proxy credentials are passed only when a proxy is in use and a user name is set;
        // otherwise the request goes out with empty user, password and domain. The stored password
        // is decrypted with QlmApp.ISGUIDE just before use.
        if (QlmProxyData.proxyData != null)
        {
            if (QlmProxyData.proxyData.UseProxy)
            {
                if (!string.IsNullOrEmpty(QlmProxyData.proxyData.ProxyUser))
                {
                    proxyUser = QlmProxyData.proxyData.ProxyUser;
                    proxyDomain = QlmProxyData.proxyData.ProxyDomain;
                    proxyPwd =
                        IsCrypt.Decrypt(QlmProxyData.proxyData.ProxyPwd, QlmApp.ISGUIDE);
                }
            }
        }

        // The response text itself is returned as the service URL; only a null or empty reply
        // triggers the fallback.
        string result = QlmLicenseLib.IsLicense.GetResponseFromURL(brilaNorUrlDefValue, proxyUser,
                proxyPwd, proxyDomain, out strErrors);
        if (String.IsNullOrEmpty(result))
            result = brilaNorUrl;

        return result;
    }

    /// <summary>
    /// check the license server to see if a later version exists
    /// </summary>
    /// <param name="thisVersion"></param>
    /// <param name="lastVersion"></param>
    /// <param name="downloadUrl"></param>
    /// <param name="notes"></param>
    /// <param name="error"></param>
    /// <returns></returns>
    public static bool CheckForUpdates(
        ref System.Version thisVersion,
        ref System.Version lastVersion,
        ref string downloadUrl,
        ref string notes,
        ref string error)
    {
        bool bRet = false;
        string strLastVersion = string.Empty;
        error = string.Empty;

        try
        {
            // SOFTWARE_VERSION is normally set by Initialize as major.minor. If it is not a valid
            // version string, this constructor throws and the catch returns false.
            thisVersion = new System.Version(IsApp.SOFTWARE_VERSION);
            string results = string.Empty;
            // Proxy settings are copied onto LicenseCheck before the server call so the request
            // uses the current QlmProxyData.
            SetupProxyServer();
            strLastVersion = LicenseCheck.GetLatestVersion(String.Empty,
                IsApp.PRODUCT_ID,
                IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION, out downloadUrl, out notes, out results);
            // An empty reply means the server gave no version. The raw results are returned as the
            // error, and lastVersion is set equal to thisVersion, which makes the comparison below
            // false.
            if (strLastVersion.Length > 0)
            {
                lastVersion = new System.Version(strLastVersion);
            }
            else
            {
                error = results;
                lastVersion = thisVersion;
                IsApp.WriteError(String.Format("CheckForUpdates. Results: {0}",
                    results), 75, "Update QLM");
            }

            // Only a strictly newer server version returns true. Example: this version 6.2 against
            // a server 6.3 gives true, while 6.2 against 6.2 or 6.1 gives false. A server reply of
            // just 7 throws in System.Version, which needs at least two components, and ends in
            // the catch.
            if (lastVersion > thisVersion)
            {
                bRet = true;
            }
        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format(
                    "CheckForUpdates. This Version: {0}, Last Version: {1}",
                    IsApp.SOFTWARE_VERSION, strLastVersion),
                60, "Update QLM");
            bRet = false;
        }

        return bRet;
    }

    /// <summary>
    /// check the license server to see if a later version exists for this license
    /// </summary>
    /// <param name="activationKey"></param>
    /// <param name="computerKey"></param>
    /// <param name="thisVersion"></param>
    /// <param name="lastVersion"></param>
    /// <param name="downloadUrl"></param>
    /// <param name="notes"></param>
    /// <param name="error"></param>
    /// <returns></returns>
    public static bool CheckForUpdates(
        string activationKey, string computerKey,
        ref System.Version thisVersion,
        ref System.Version lastVersion,
        ref string downloadUrl,
        ref string notes,
        ref string error)
    {
        // Same flow as the other overload, except that it asks for the latest version this
        // activation and computer key pair is eligible for. On failure it extracts the error text
        // from the raw results instead of returning them as is.
        bool bRet = false;
        string strLastVersion = string.Empty;
        error = string.Empty;

        try
        {
            thisVersion = new System.Version(IsApp.SOFTWARE_VERSION);
            string results = string.Empty;
            SetupProxyServer();
            strLastVersion = LicenseCheck.GetEligibleVersion(String.Empty,
                activationKey, computerKey,
                IsApp.PRODUCT_ID,
                IsApp.MAJOR_VERSION, IsApp.MINOR_VERSION, out strLastVersion, out downloadUrl, out notes, out results);
            if (strLastVersion.Length > 0)
            {
                lastVersion = new System.Version(strLastVersion);
            }
            else
            {
                lastVersion = thisVersion;
                // A separate QlmLicense parses the server reply only to fill error; the
                // LicenseInfo it fills is discarded.
                QlmLicenseLib.ILicenseInfo licenseInfo = new LicenseInfo();
                QlmLicense q = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
                q.ParseResults(results, ref licenseInfo, ref error);
                IsApp.WriteError(String.Format("CheckForUpdates. Results: {0}",
                    error), 105, "Update QLM");
            }

            if (lastVersion > thisVersion)
            {
                bRet = true;
            }
        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format(
                    "CheckForUpdates. This Version: {0}, Last Version: {1}",
                    IsApp.SOFTWARE_VERSION, strLastVersion),
                110, "Update QLM");
            bRet = false;
        }

        return bRet;
    }

    #region QlmLicense.xml
    /// <summary>
    /// Validate the license file.
    /// </summary>
    /// <param name="strMsg"></param>
    /// <returns></returns>
    public static bool CheckLicenseFile(ref string strMsg)
    {
        // Validates the license file through QlmLicense.ValidateFile with an empty first argument
        // and IsApp.ISGUIDE. Success requires the exact status code compared below. Any other
        // code, or an exception, sets strMsg to the bad-license resource text, marks the license
        // invalid and logs the code, which stays 0 when the exception came before ValidateFile
        // returned.
        bool bRet = false;
        ulong l = 0x0;
        QlmLicense license = null;
        try
        {
            if (license == null)
                license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);

            l = license.ValidateFile(String.Empty, IsApp.ISGUIDE);
            // Only this one return value counts as valid; every other value falls through to the
            // failure block.
            if (l == 2594505779UL)
            {
                bRet = true;
            }
        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format("CheckLicenseFile"), 40, "License");
            bRet = false;
        }

        if (!bRet)
        {
            strMsg = QlmServerUtilsResources.Res_Bad_LicenseDll;
            IsApp.WriteError(String.Format(
                "CheckLicenseFile. Results Status Code: {0}. Not Ok",
                l), 45, "License");
            IsApp.LicenseStatus = IsApp.ELicenseState.LicenseInvalid;
            IsApp.licenseEvaluationMessage = strMsg;
        }

        return bRet;
    }
    #endregion

    /// <summary>
    /// encrypt the data to be send over the internet  
    /// </summary>
    /// <param name="data"></param>
    /// <param name="encryptionKey"></param>
    /// <returns></returns>
    public static string EncryptData(string data, string encryptionKey)
    {
        // Builds a plaintext from the data and the current local time in ticks, joined with §, and
        // encrypts it, so two calls with the same data produce different plaintexts. The legacy
        // branch also places the value from QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()) and
        // encryptionKey before the data, and it encrypts with that value as the key rather than
        // with encryptionKey.
        DateTime now = DateTime.Now;
        long t;
        if (useNewEncryption)
        {
            t = now.Ticks;
            return IsCrypt.Encrypt_New(string.Concat(data, "§", t.ToString()), encryptionKey);
        }

        t = now.Ticks;
        // Field order here is that value, encryptionKey, data, ticks; with Encrypt_New, only data
        // and ticks are joined.
        return IsCrypt.Encrypt(string.Concat(QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()), "§", encryptionKey,
                    "§", data, "§", t.ToString()), QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()));
    }

    /// <summary>
    /// encrypt the data to be send over the internet  
    /// </summary>
    /// <param name="data"></param>
    /// <param name="encryptionKey"></param>
    /// <param name="newEncryption"></param>
    /// <returns></returns>
    public static string EncryptData(string data, string encryptionKey, bool newEncryption)
    {
        // Same layout as the two-argument overload, but the caller picks the branch and the fields
        // are joined with Ʃ instead of §, so the two overloads produce different plaintexts for
        // the same inputs.
        DateTime now = DateTime.Now;
        long t;
        if (newEncryption)
        {
            t = now.Ticks;
            return IsCrypt.Encrypt_New(string.Concat(data, "Ʃ", t.ToString()), encryptionKey);
        }

        t = now.Ticks;
        return IsCrypt.Encrypt(string.Concat(QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()), "Ʃ", encryptionKey, "Ʃ", data, "Ʃ",
            t.ToString()), QlmLicenseLib.mf.phl(QlmLicenseLib.mf.phk()));
    }

    /// <summary>
    /// parse the results xml into an output message, an image index and a data string.
    /// </summary>
    /// <param name="results"></param>
    /// <param name="encKey"></param>
    /// <param name="saveLicenseXml"></param>
    /// <param name="output"></param>
    /// <param name="imageIndex"></param>
    /// <param name="data"></param>
    /// <param name="hasErrors"></param>
    public static void ParseResults1(string results, string encKey, bool saveLicenseXml,
        out string output, out int imageIndex,
        out string data, ref bool hasErrors)
    {
        // Reads fixed child elements of the response root and builds one text message, one image
        // index and one data string. hasErrors is only ever set to true here, so after a clean
        // response it keeps whatever the caller passed in. imageIndex stays -1 when none of the
        // known elements is present, and encKey and saveLicenseXml matter only when a
        // qlmactivationkey element accompanies qlminfo.
        string name;
        string email;
        string activationKey;
        XmlNode nde;
        output = string.Empty;
        data = string.Empty;
        imageIndex = -1;

        try
        {
            // A null response counts as an error but leaves output empty and imageIndex at -1.
            if (results == null)
            {
                hasErrors = true;
                return;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external resources, such as DTDs, that the
            // response refers to.
            doc.XmlResolver = null;
            doc.LoadXml(results);

            XmlNode ndeRoot = doc.SelectSingleNode(IS_RESULTS_BLOCK_NAME);
            if (ndeRoot != null)
            {
                XmlNode ndeFeatureEnabled = ndeRoot.SelectSingleNode(IS_FEATURE_ENABLED_NAME);
                if (ndeFeatureEnabled != null)
                {
                    output = ndeFeatureEnabled.InnerText;
                    imageIndex = IMG_OK;
                }
                XmlNode ndeWarning = ndeRoot.SelectSingleNode(IS_WARNING_MESSAGE_NAME);
                if (ndeWarning != null)
                {
                    IsApp.WriteWarning(ndeWarning.InnerText, 55, "Upload");
                }

                XmlNode ndeError = ndeRoot.SelectSingleNode(IS_ERROR_MESSAGE_NAME);
                if (ndeError != null)
                {
                    // The error text is appended on a new line after any result text, and the
                    // flags record the error.
                    output += "\n" + ndeError.InnerText;
                    imageIndex = IMG_ERROR;
                    hasErrors = true;
                }

                // Elements are applied in this fixed order, not in document order. A ComputerKey
                // or qlminfo element sets imageIndex back to IMG_OK after an error, while
                // hasErrors stays true.
                XmlNode ndeComputerKey = ndeRoot.SelectSingleNode(IS_COMPUTER_KEY_NAME);
                if (ndeComputerKey != null)
                {
                    data = ndeComputerKey.InnerText;
                    output += "\nComputer Key: " + data;
                    imageIndex = IMG_OK;
                }

                // The qlmdllpath, qlmresultsurl and qlmactivationkey values are read as siblings
                // of qlminfo under the root, not from inside it. The qlmdllpath text goes into
                // email and the qlmresultsurl text into name, and they reach CreateLicenseFile in
                // that order.
                XmlNode ndeQlmInfo = ndeRoot.SelectSingleNode("qlminfo");
                if (ndeQlmInfo != null)
                {
                    name = string.Empty;
                    email = string.Empty;
                    activationKey = string.Empty;
                    nde = ndeRoot.SelectSingleNode("qlmdllpath");
                    if (nde != null)
                    {
                        email = nde.InnerText;
                    }
                    nde = ndeRoot.SelectSingleNode("qlmresultsurl");
                    if (nde != null)
                    {
                        name = nde.InnerText;
                    }
                    nde = ndeRoot.SelectSingleNode("qlmactivationkey");
                    if (nde != null)
                    {
                        activationKey = nde.InnerText;

                        if (saveLicenseXml)
                        {
                            // The license file is named after the activation key inside
                            // IsApp.UserDir. IsPathInFolder rejects a key whose resolved path
                            // would land outside that folder, for example one containing ..\
                            // segments, and then only a warning is logged.
                            string licenseFile = Path.Combine(IsApp.UserDir, activationKey + ".xml");
                            if (IsPathInFolder(IsApp.UserDir, licenseFile))
                            {
                                IsApp.CreateLicenseFile(licenseFile,
                                    email, name, activationKey, encKey);
                            }
                            else
                            {
                                IsApp.WriteWarning("License file name is not valid.", 55, "Upload");
                            }
                        }
                    }
                    // data is replaced by the qlminfo text, so when both ComputerKey and qlminfo
                    // are present, data ends as the qlminfo text.
                    data = ndeQlmInfo.InnerText;
                    output += String.Format("\nQLM Info: {0}. LicenseURL: {1}. Email: {2}. Activationkey: {3}",
                        data, name, email, activationKey);
                    imageIndex = IMG_OK;
                }
            }
        }
        catch (Exception ex)
        {
            // An exception replaces everything collected so far with a single message that
            // includes the raw response.
            imageIndex = IMG_ERROR;
            output = String.Format("*** QlmCore:ParseResults Exception: {0}. ***\nResults String: {1}",
                ex.Message, results);
            hasErrors = true;
        }
    }

    /// <summary>
    /// return an output message, and a data string with the key or string data, 
    /// return license object with product info
    /// </summary>
    /// <param name="results"></param>
    /// <param name="encKey"></param>
    /// <param name="saveLicenseXml"></param>
    /// <param name="output"></param>
    /// <param name="data"></param>
    /// <param name="hasErrors"></param>
    /// <returns>QlmLicenseLib.ILicenseInfo. license object with product info</returns>
    public static QlmLicenseLib.ILicenseInfo ParseResults(string results, string encKey, bool saveLicenseXml,
        out string output,
        out string data, ref bool hasErrors)
    {
        // Hands the parsing to QlmLicense.ParseResults and reports its message and key. Unlike
        // ParseResults1, it sets hasErrors to false on success. A null response returns null,
        // while every other path, including a failed parse or an exception, returns the
        // LicenseInfo object, possibly only partly filled.
        output = string.Empty;
        data = string.Empty;
        ILicenseInfo licenseInfo = new LicenseInfo();

        try
        {
            if (results == null)
            {
                hasErrors = true;
                return null;
            }

            QlmLicense q = new QlmLicense(false, String.Empty, string.Empty, string.Empty, false);
            string msg = String.Empty;
            if (q.ParseResults(results, ref licenseInfo, ref msg))
            {
                output = msg;
                hasErrors = false;
                // data takes the computer key when the reply carried one, and the activation key
                // otherwise.
                if (licenseInfo.ComputerKey.Length > 0)
                {
                    data = licenseInfo.ComputerKey;
                }
                else
                {
                    data = licenseInfo.ActivationKey;
                }

            }
            else
            {
                output = msg;
                hasErrors = true;
            }
        }
        catch (Exception ex)
        {
            hasErrors = true;
            output = String.Format("Exception in parsing results. Error: {0}. Results: {1}",
                ex.Message, results);
        }

        return licenseInfo;
    }

    /// <summary>
    /// return a list of error/results messages, and a data string with the key or string data, 
    /// </summary>
    /// <param name="results"></param>
    /// <param name="encKey"></param>
    /// <param name="saveLicenseXml"></param>
    /// <param name="output"></param>
    /// <param name="data"></param>
    /// <param name="hasErrors"></param>
    public static void ParseResults(string results, string encKey, bool saveLicenseXml,
        out List<QlmApp.OutputStatus> output,
        out string data, ref bool hasErrors)
    {
        // Same parsing as the overload above, but messages come back as OutputStatus entries. A
        // successful parse gives the main message, then the license warning if any, both with
        // IMG_OK, and a failed parse gives one IMG_ERROR entry. The list is created before the
        // null check, so a null response returns an empty list with hasErrors true.
        output = new List<OutputStatus>();

        data = string.Empty;

        try
        {
            if (results == null)
            {
                hasErrors = true;
                return;
            }

            QlmLicense q = new QlmLicense(false, String.Empty, string.Empty, string.Empty, false);
            ILicenseInfo licenseInfo = new LicenseInfo();
            string msg = String.Empty;

            if (q.ParseResults(results, ref licenseInfo, ref msg))
            {
                QlmApp.OutputStatus ia = new OutputStatus(msg, IMG_OK);
                output.Add(ia);
                if (!String.IsNullOrEmpty(licenseInfo.WarningMessage))
                {
                    ia = new OutputStatus(licenseInfo.WarningMessage, IMG_OK);
                    output.Add(ia);
                }

                hasErrors = false;

                if (licenseInfo.ComputerKey.Length > 0)
                {
                    data = licenseInfo.ComputerKey;
                }
                else
                {
                    data = licenseInfo.ActivationKey;
                }
            }
            else
            {
                QlmApp.OutputStatus ia = new OutputStatus(msg, IMG_ERROR);
                output.Add(ia);
                hasErrors = true;
            }
        }
        catch (Exception ex)
        {
            QlmApp.OutputStatus ia = new OutputStatus(String.Format("Exception in parsing results. Error: {0}. Results: {1}",
                ex.Message, results), IMG_ERROR);
            output.Add(ia);
            hasErrors = true;
        }
    }

    /// <summary>
    /// return an arraylist of error messages, and a possible data string 
    /// </summary>
    /// <param name="results"></param>
    /// <param name="encKey"></param>
    /// <param name="saveLicenseXml"></param>
    /// <param name="output"></param>
    /// <param name="imageIndex"></param>
    /// <param name="data"></param>
    /// <param name="hasErrors"></param>
    public static void ParseAllResults(string results, string encKey, bool saveLicenseXml,
        ArrayList output,
        ArrayList imageIndex,
        out string data, ref bool hasErrors)
    {
        // Forwards with an empty prefix. The lists go by ref to the other overload, which only
        // adds to them, so the caller's own list objects receive the entries. Both must be
        // non-null, because the catch block there adds to them as well.
        ParseAllResults(results, String.Empty, encKey, saveLicenseXml, ref output, ref imageIndex, out data, ref hasErrors);
    }

    /// <summary>
    /// return an arraylist of error messages, and a possible data string 
    /// </summary>
    /// <param name="results"></param>
    /// <param name="prefix"></param>
    /// <param name="encKey"></param>
    /// <param name="saveLicenseXml"></param>
    /// <param name="output"></param>
    /// <param name="imageIndex"></param>
    /// <param name="data"></param>
    /// <param name="hasErrors"></param>
    public static void ParseAllResults(string results, string prefix, string encKey, bool saveLicenseXml,
        ref ArrayList output,
        ref ArrayList imageIndex,
        out string data, ref bool hasErrors)
    {
        // Walks the direct children of the response root in document order and adds one message
        // and one image index for each recognized element, so the two lists stay the same length
        // and index-aligned. Unrecognized elements are skipped. hasErrors is only ever set to
        // true, and data holds the text of the last SharedSeats or qlminfo element seen.
        string activationkeyFileName;
        string name;
        string email;
        XmlNode nde;
        data = string.Empty;

        try
        {
            // Unlike ParseResults1, an empty string counts as a failure here as well as null, and
            // it produces a message instead of empty output.
            if (String.IsNullOrEmpty(results))
            {
                hasErrors = true;
                output.Add("Response From QlmManager Services Is Empty.");
                imageIndex.Add(IMG_ERROR);
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(results);

            XmlNode ndeRoot = doc.SelectSingleNode(IS_RESULTS_BLOCK_NAME);
            XmlNodeList nodes = ndeRoot.ChildNodes;

            if (nodes != null)
            {
                foreach (XmlNode n in nodes)
                {
                    string str = n.InnerText;
                    // The prefix is added to the element text before anything is stored, so it
                    // also ends up in data. Example: prefix "Key 1: " with <result>OK</result>
                    // adds "Key 1: OK" with IMG_OK, and <SharedSeats>3</SharedSeats> sets data to
                    // "Key 1: 3".
                    if (!string.IsNullOrEmpty(prefix))
                    {
                        str = prefix + str;
                    }

                    // The checks are independent ifs on the element name. Each name matches only
                    // one of them, so every element adds at most one entry.
                    if (n.Name == IS_FEATURE_ENABLED_NAME)
                    {
                        output.Add(str);
                        imageIndex.Add(IMG_OK);
                    }
                    if (n.Name == IS_WARNING_MESSAGE_NAME)
                    {
                        output.Add(str);
                        imageIndex.Add(IMG_WARNING);
                    }
                    if (n.Name == IS_ERROR_MESSAGE_NAME)
                    {
                        output.Add(str);
                        imageIndex.Add(IMG_ERROR);
                        hasErrors = true;
                    }
                    if (n.Name == "SharedSeats")
                    {
                        data = str;
                        output.Add(String.Format("\nShared Number Of Concurrent Seats Available: {0}", data));
                        imageIndex.Add(IMG_OK);
                    }
                    // As in ParseResults1, the license fields are read from siblings of qlminfo
                    // under the root. A license file is saved only when saveLicenseXml is true and
                    // the resolved file stays inside IsApp.UserDir.
                    if (n.Name == "qlminfo")
                    {
                        activationkeyFileName = string.Empty;
                        name = string.Empty;
                        email = string.Empty;

                        nde = ndeRoot.SelectSingleNode("qlmdllpath");
                        if (nde != null)
                        {
                            email = nde.InnerText;
                        }

                        nde = ndeRoot.SelectSingleNode("qlmresultsurl");
                        if (nde != null)
                        {
                            name = nde.InnerText;
                        }

                        nde = ndeRoot.SelectSingleNode("qlmactivationkey");
                        if (nde != null)
                        {
                            activationkeyFileName = nde.InnerText;
                            if (saveLicenseXml)
                            {
                                string licenseFile = Path.Combine(IsApp.UserDir, activationkeyFileName + ".xml");
                                if (IsPathInFolder(IsApp.UserDir, licenseFile))
                                {
                                    IsApp.CreateLicenseFile(licenseFile,
                                        email, name, activationkeyFileName, encKey);
                                }
                                else
                                {
                                    IsApp.WriteWarning("License file name is not valid.", 55, "Upload");
                                }
                            }
                        }

                        data = str;
                        // The message starts with the qlminfo text, then labels the qlmresultsurl
                        // text as Purchase Code, the qlmdllpath text as Product Key and the
                        // qlmactivationkey text as Activation Key.
                        output.Add(string.Format("{0}Purchase Code: {1}\nProduct Key: {2}\nActivation Key: {3}",
                            data, name, email, activationkeyFileName));
                        imageIndex.Add(IMG_OK);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // An exception adds one error entry carrying the exception message and the raw
            // response; entries added before the failure stay in the lists.
            imageIndex.Add(IMG_ERROR);
            hasErrors = true;
            output.Add(String.Format("ParseResults stack trace:{0}\nResults:{1}",
                ex.Message, results));
            return;
        }
    }

    /// <summary>
    /// determine whether a path lies within the given folder.
    /// </summary>
    private static bool IsPathInFolder(string folder, string path)
    {
        // Resolves both paths to absolute form and checks that the file's path begins with the
        // folder's path; an empty folder means the current directory. Example: folder C:\data with
        // C:\data\..\x.xml resolves to C:\x.xml and gives false.
        string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        // A trailing separator is added so that a sibling folder sharing the prefix does not
        // match. With C:\data, the path C:\data2\x.xml fails because it does not start with
        // C:\data\.
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            root += Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        // The comparison ignores case.
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// apply the proxy settings to the license check object.
    /// </summary>
    public static void SetupProxyServer()
    {
        // Copies QlmProxyData.proxyData onto the shared LicenseCheck. When proxyData is null
        // nothing is touched, so LicenseCheck keeps whatever proxy settings it already had.
        if (QlmProxyData.proxyData != null)
        {
            LicenseCheck.UseProxy = QlmProxyData.proxyData.UseProxy;
            if (QlmProxyData.proxyData.UseProxy)
            {
                // Credentials are assigned only for a proxy with a user name; otherwise
                // LicenseCheck keeps any user, domain and password set by an earlier call.
                if (!string.IsNullOrEmpty(QlmProxyData.proxyData.ProxyUser))
                {
                    LicenseCheck.ProxyUser = QlmProxyData.proxyData.ProxyUser;
                    LicenseCheck.ProxyDomain = QlmProxyData.proxyData.ProxyDomain;
                    string passwd =
                        IsCrypt.Decrypt(QlmProxyData.proxyData.ProxyPwd, QlmApp.ISGUIDE);
                    LicenseCheck.ProxyPassword = passwd;
                }
            }

            LicenseCheck.UseProxyHost = QlmProxyData.proxyData.UseProxyHost;
            if (QlmProxyData.proxyData.UseProxyHost)
            {
                LicenseCheck.ProxyHost = QlmProxyData.proxyData.ProxyHost;
                if (!String.IsNullOrEmpty(QlmProxyData.proxyData.ProxyPort))
                {
                    // int.TryParse sets iVal to 0 when the text is not a number, so a port of
                    // "abc" gives ProxyPort 0, not the initial -1. An empty port string leaves the
                    // previous ProxyPort unchanged.
                    int iVal = -1;
                    int.TryParse(QlmProxyData.proxyData.ProxyPort, out iVal);
                    LicenseCheck.ProxyPort = iVal;
                }
            }
            else
            {
                // Turning the proxy host off resets the host to empty and the port to -1.
                LicenseCheck.ProxyHost = String.Empty;
                LicenseCheck.ProxyPort = -1;
            }
        }
    }

    #region Update Config File

    /// <summary>
    /// update the user database session file. 
    /// </summary>
    public static void UpdateConfig1()
    {
        // Opens the per-user roaming and local configuration file. When it exists, the method
        // makes sure the file has a connectionStrings group holding an add element with an IsUser
        // element, plus an isuser element somewhere in the document. The file is then written
        // twice: once through config.Save and once from the edited XmlDocument, whose content is
        // what remains.
        System.Configuration.Configuration config;
        string fName;

        XmlNode ndeGroup = null;
        XmlNode ndeItem = null;

        try
        {
            config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
            fName = config.FilePath;

            // A missing user configuration file is left alone; nothing is created.
            if (!string.IsNullOrEmpty(fName) && System.IO.File.Exists(fName))
            {
                XmlDocument xmlDoc = IsXmlUtils.LoadDocument(fName);
                ndeGroup = IsXmlUtils.SelectSingleNode(xmlDoc, xmlDoc, "connectionStrings", true);
                // If no add element exists, a new one is inserted right after the group's first
                // child, or appended when the group is empty.
                ndeItem = IsXmlUtils.SelectSingleNode(xmlDoc, ndeGroup, "add", false);
                if (ndeItem == null)
                {
                    XmlNode ndeOrg = ndeGroup.FirstChild;
                    ndeItem = xmlDoc.CreateElement("add");
                    if (ndeOrg != null)
                    {
                        ndeGroup.InsertAfter(ndeItem, ndeOrg);
                    }
                    else
                    {
                        ndeGroup.AppendChild(ndeItem);
                    }
                }

                // When IsUser is absent, it is looked up again with the final argument true and
                // then given a name and an empty connection string.
                XmlNode ndeSettings = IsXmlUtils.SelectSingleNode(xmlDoc, ndeItem, "IsUser", false);
                if (ndeSettings == null)
                {
                    ndeSettings = IsXmlUtils.SelectSingleNode(xmlDoc, ndeItem, "IsUser", true);
                    IsXmlUtils.AddStringAttribute(xmlDoc, ndeSettings, "name", "IsUser.Properties.Settings.IsLibUserConnectionString");
                    IsXmlUtils.AddStringAttribute(xmlDoc, ndeSettings, "connectionString", String.Empty);
                }

                // The search covers the whole document and is case-sensitive. An isuser element
                // anywhere prevents the default one from being added, while an IsUser element does
                // not count.
                XmlNodeList userNodes = xmlDoc.SelectNodes("//isuser");
                if (userNodes == null || userNodes.Count == 0)
                {
                    XmlNode ndeUser = xmlDoc.CreateElement("isuser");
                    IsXmlUtils.AddStringAttribute(xmlDoc, ndeUser, "name", "IsUser");
                    IsXmlUtils.AddStringAttribute(xmlDoc, ndeUser, "connectionString", string.Empty);
                    IsXmlUtils.AddStringAttribute(xmlDoc, ndeUser, "providerName", "Microsoft.ApplicationView.DataClient");
                    IsXmlUtils.AddBoolAttribute(xmlDoc, ndeUser, "enabled", false);
                    ndeSettings.AppendChild(ndeUser);
                }

                // Save writes through the configuration API first. The StreamWriter below then
                // overwrites the same file with the XmlDocument, so only the edits present in
                // xmlDoc survive.
                config.Save();

                System.IO.StringWriter obStrWriter = new System.IO.StringWriter();
                // UTF8Encoding(false) writes no byte-order mark, and the document is written with
                // indented formatting.
                System.Text.Encoding obUTF8 = new System.Text.UTF8Encoding(false);
                System.Xml.XmlTextWriter obXmlWriter = new System.Xml.XmlTextWriter(obStrWriter);
                obXmlWriter.Formatting = System.Xml.Formatting.Indented;
                xmlDoc.WriteTo(obXmlWriter);
                string strXML = obStrWriter.ToString();

                using (System.IO.StreamWriter obSWriter = new System.IO.StreamWriter(fName, false, obUTF8))
                {
                    obSWriter.Write(strXML);
                }
            }
        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format("UpdateConfig"), 70, "Database");
        }
    }

    /// <summary>
    /// copy the sections of the executable's configuration that the user configuration lacks.
    /// </summary>
    public static void UpdateConfig()
    {
        // Adds to the user configuration each userSettings section that the application's own
        // .config file has and the user file lacks; sections already in the user file keep their
        // values. Nothing happens when the user file does not exist. Any failure, such as a
        // missing userSettings group, is logged rather than thrown.
        System.Configuration.Configuration config;
        System.Configuration.Configuration exeConfig;

        try
        {
            config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

            Assembly thisExe = System.Reflection.Assembly.GetEntryAssembly();

            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
            // The application file is the entry assembly's location plus .config, for example
            // app.dll.config next to app.dll. A null entry assembly throws here, and the exception
            // is logged.
            fileMap.ExeConfigFilename = thisExe.Location + ".config";
            exeConfig = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            string fName = config.FilePath;

            if (!string.IsNullOrEmpty(fName) && System.IO.File.Exists(fName))
            {
                ConfigurationSectionGroup userGroup = config.SectionGroups["userSettings"];
                ConfigurationSectionGroup exeGroup = exeConfig.SectionGroups["userSettings"];

                foreach (ConfigurationSection section in exeGroup.Sections)
                {
                    if (userGroup.Sections[section.SectionInformation.Name] == null)
                    {
                        // A fresh instance of the section's own type is built and filled from the
                        // raw XML, rather than adding the source section object, which belongs to
                        // the other Configuration.
                        ConfigurationSection copy = (ConfigurationSection)Activator.CreateInstance(section.GetType());
                        copy.SectionInformation.SetRawXml(section.SectionInformation.GetRawXml());
                        config.SectionGroups["userSettings"].Sections.Add(section.SectionInformation.Name, copy);
                    }
                }

                // Full mode with forceSaveAll writes every section, not only the modified ones,
                // back to the user file path.
                config.SaveAs(fName, ConfigurationSaveMode.Full, true);
            }
        }
        catch (Exception ex)
        {
            IsApp.WriteException(ex, string.Format("UpdateConfig"), 70, "Database");
        }
    }
    #endregion

    /// <summary>
    /// Return true if the email is null, empty or "NONE", otherwise return false.
    /// </summary>
    /// <param name="email"></param>
    /// <returns></returns>
    public static bool IsEmailNone(string email)
    {
        // Null, empty or any casing of none returns true; NONE and None both do, while a string
        // with surrounding spaces such as " none" does not.
        if (String.IsNullOrEmpty(email) || String.Compare(email.ToLower(), "none", true) == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// determines theme darkness
    /// </summary>
    /// <param name="theme"></param>
    /// <returns></returns>
    public static EThemeDarkness ThemeDarkness(string theme)
    {
        // Checks the exact-name lists first, dark then medium then light, ignoring case; only
        // names in none of them fall through to the substring test. Example: KodexPink gives
        // Medium, NightBlack gives Dark through the substring rule, and Blue gives Light.
        foreach (string u in darkThemes)
        {
            if (String.Compare(u, theme, true) == 0)
                return EThemeDarkness.Dark;
        }

        foreach (string u in mediumThemes)
        {
            if (String.Compare(u, theme, true) == 0)
                return EThemeDarkness.Medium;
        }

        foreach (string u in lightThemes)
        {
            if (String.Compare(u, theme, true) == 0)
                return EThemeDarkness.Light;
        }

        // A null theme matches no list entry and then throws here at ToLower.
        theme = theme.ToLower();
        if (theme.Contains("black") || theme.Contains("dark"))
        {
            return EThemeDarkness.Dark;
        }
        return EThemeDarkness.Light;
    }

    /// <summary>
    /// determine if internal demo license server from url.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="internalUse">false when we are still counting sales based on demo</param>
    /// <returns></returns>
    public static bool IsDemoLicenseServer(string url, bool internalUse)
    {
        // Returns true only when internalUse is false and the URL contains qlmdemo, qlmd or demo
        // in any case; with internalUse true, the answer is always false. Example: a URL
        // containing /DemoServer/ gives true when internalUse is false.
        if (!string.IsNullOrEmpty(url))
        {
                if (!internalUse)
                {
                    if (url.ToLower().Contains("qlmdemo") ||
                        url.ToLower().Contains("qlmd") ||
                        url.ToLower().Contains("demo")
                        )
                    {
                        return true;
                    }
                }
        }
        return false;
    }

    /// <summary>
    /// determine if the email belongs to the vendor's own domain.
    /// </summary>
    /// <param name="email"></param>
    /// <returns></returns>
    public static bool IsBratelorData(string email)
    {
        // Lower-cases the email and looks for the domain literal anywhere in it, so text after the
        // domain is still accepted; a null or empty email gives false.
        if (!string.IsNullOrEmpty(email))
        {
            if (email.ToLower().Contains("@vendor.example"))
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsDemoLicenseServer(string url)
    {
        // Matches the URL against a fixed list of endpoints, ignoring case. Only exact matches
        // count, so a trailing slash or an extra path makes the same server compare unequal. A
        // null url fails every Compare and then throws at the final ToLower call.
        if (String.Compare(url, "https://licensing.example/demo/QlmLicenseServerNetCore/api/v1/QlmApi", true) == 0
            || String.Compare(url, "https://licensing.example/demo/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://licensing.example/demov1/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://licensing.example/demov2/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://licensing.example/demov3/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://licensing.example/demov4/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://licensing.example/demov12/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://licensing.example/demov14/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "http://licensing.example/demov14/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://vendor.example/demov5/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "http://vendor.example/demov5/QlmLicenseServer/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://vendor.example/", true) == 0
            || String.Compare(url, "http://vendor.example/", true) == 0
            || String.Compare(url, "http://vendor.example/demov6/qlmservice.asmx", true) == 0
            || String.Compare(url, "https://licensing.example/demo/QlmLicenseServerNetCore/api/v1/QlmApi", true) == 0
            || url.ToLower().Equals("https://licensing.example/qlmdemo/qlmlicenseservernetcore/api/v1/qlmapi"))
        {
            return true;
        }

        return false;
    }
    #endregion

    #region Supporting Structures 

    /// <summary>
    /// Pairs one message with one of the IMG_ image indices. The primary constructor parameters
    /// initialize the two public fields, which callers can reassign afterwards.
    /// </summary>
    public class OutputStatus(string message, int imageIndex)
    {
        /// <summary>
        /// Main Message to display to user
        /// </summary>		
        public string message = message;
        /// <summary>
        /// Image Index to Display to User on client side.
        /// </summary>		
        public int imageIndex = imageIndex;

    }

    #endregion

    #region Enumerations

    #region EventType
    /// <summary>
    /// events type
    /// </summary>
    public enum EventType : int
    {
        /// <summary>
        /// Distinct power-of-two values, so levels can be combined as bits. Every alias below
        /// shares one of these values and cannot be told apart from it at run time, so converting a
        /// value back to a name may give any of the names that share it.
        /// </summary>
        Error = 1,
        Warning = 2,
        Information = 4,
        Verbose = 8,
        // Counts that the portal API logs (the number of records a request returned); a flag of its own.
        etCounter = 16,
        // The other spellings the portal's and tools' files log with, each the level it stands for.
        Debug = Verbose, DebugInformation = Verbose, DebugDetails = Verbose, DebugEvent = Verbose, Development = Verbose,
        DETAIL = Verbose, etDebug = Verbose,
        Info = Information, info = Information, INFORMATION = Information, etInformation = Information, eInfo = Information,
        EntryIsFYI = Information, Event = Information, Success = Information, success = Information, SuccessAudit = Information,
        warning = Warning, WARNING = Warning, eWarning = Warning, etWarning = Warning,
        fail = Error, error = Error, ERROR = Error, etError = Error, eError = Error, ErrorDetails = Error, EventError = Error,
        EntryFailure = Error, Critical = Error
    }
    #endregion

    #region EProductOverwriteOptions
    /// <summary>
    /// The values are distinct choices, not flags: DoNotOverwrite is 3, which equals Overwrite and
    /// OverwriteAndDiscard combined as bits. The Description texts can be read through
    /// System.ComponentModel.DescriptionAttribute.
    /// </summary>
    public enum EProductOverwriteOptions
    {
        [Description("Not Set")]
        None = 0,
        [Description("Overwrite Existing Products")]
        Overwrite = 0x01,
        [Description("Overwrite All Products, discard new products")]
        OverwriteAndDiscard = 0x02,
        [Description("Do not Overwrite")]
        DoNotOverwrite = 0x03,
    }
    #endregion

    #region ESendMailTo
    /// <summary>
    /// Each recipient is its own bit, from 0x01 to 0x10, so several recipients can be combined in
    /// one value; for example, Customer and UserGroupOwner together are 0x03.
    /// </summary>
    public enum ESendMailTo
    {
        [Description("Customer")]
        Customer = 0x01,
        [Description("User Group Owner")]
        UserGroupOwner = 0x02,
        [Description("Organization Primary Contact")]
        OrganizationPrimaryContact = 0x04,
        [Description("Organization Secondary Contact")]
        OrganizationSecondaryContact = 0x08,
        [Description("Email Distribution List")]
        EmailDistributionList = 0x10
    }
    #endregion

    #region EThemeDarkness
    /// <summary>
    /// user interface darkness
    /// </summary>
    public enum EThemeDarkness
    {
        /// <summary>
        /// Values returned by ThemeDarkness, ordered from lightest at 0 to darkest at 2.
        /// </summary>
        Light = 0x00,
        Medium = 0x01,
        Dark = 0x02
    }
    #endregion

    #region EAggregateEmails
    /// <summary>
    /// DoNotAggregate is zero and each grouping is its own bit, so zero cannot be found with a bit
    /// test and must be compared directly.
    /// </summary>
    public enum EAggregateEmails : int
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
    #endregion

    #endregion
}
#endregion
