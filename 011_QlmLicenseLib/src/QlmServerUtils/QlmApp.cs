/*
 * QlmApp holds the license manager's application-wide static state and helpers. Initialize sets
 * the product identity, opens the event log, prepares folders and loads qlmOptions, which
 * GetQlmWebServiceUrl later reads. The license methods store and read keys in the registry and
 * validate them through one lazily created LicenseCheck instance. That instance also receives
 * proxy settings from SetupProxyServer before update checks, so settings carry from call to call.
 * The parse helpers turn server XML responses into display text paired with IMG_OK, IMG_WARNING or
 * IMG_ERROR image indexes, and the UpdateConfig methods merge or extend the per-user configuration
 * file.
 */
namespace QlmServerUtils
{
  using System;
  using System.Collections.Generic;
  using System.Collections;
  using System.Data;
  using System.Data.OleDb;
  using System.IO;
  using System.Net.Mail;
  using System.Windows.Forms;
  using System.Text;
  using System.ComponentModel;
  using IsUtils;
  using Microsoft.Win32;
  using QlmLicenseLib;
  using System.Xml;
  using System.Xml.XPath;
  using System.Diagnostics;
  using System.Configuration;
  using System.Reflection;
  using System.Linq;
  using System.Runtime.ConstrainedExecution;
  using System.Security.Cryptography.X509Certificates;
  using System.Security.Cryptography;
  using System.Collections.Concurrent;
  using System.Text.Json.Serialization;

  #region QlmApp
  /// <summary>
  /// Summary description for QlmApp.
  /// 
  /// This is the application wide class.
  /// All methods and variables in this class are static or constants
  /// </summary>
  public class QlmApp : IsApp
  {
    #region Event Log

    private const String EVENT_SOURCE = "QlmApp";

    /// <summary>
    /// Fills in the identity fields the rest of the class reads, then opens logging at logLevel,
    /// prepares folders and loads options, in that order. On an exception errorMsg gets the message
    /// and stack trace, and the method returns whatever initialized held when the failure happened.
    /// </summary>
    public static bool Initialize(int logLevel, ref string errorMsg)
    {
      errorMsg = string.Empty;
      bool initialized = false;
      try
      {
        PRODUCT_NAME = QLMConstants.PRODUCT_NAME;
        PRODUCT_ID = (int)QlmLicenseLib.QLMConstants.ApplicationID.AID_QLMManager;
        MAJOR_VERSION = GetMajorVersion();
        MINOR_VERSION = GetMinorVersion();
        // Produces a "major.minor" string, for example 17 and 3 give "17.3". CheckForUpdates later
        // parses it with new Version, which needs at least two components, and this format
        // supplies them.
        SOFTWARE_VERSION = string.Format("{0}.{1}", MAJOR_VERSION, MINOR_VERSION);
        LOG_FILE = "GarmeFen.log";
        EXE_NAME = "GarmeFen.exe";
        HELP_FILE = "GarmeFen.chm";
        EVENT_LOG_SOURCE = QLMConstants.PRODUCT_NAME;

        // The log is created before any other step so that later failures can be recorded. Steps
        // that follow write to m_evtLog.
        m_evtLog = events.Initialize(LOG_FILE, EVENT_LOG_SOURCE, logLevel);
        events.WriteItem(m_evtLog, true);

        // This return value is replaced by the assignment below once options have been loaded and
        // saved without an exception.
        initialized = InitializeFolders();
        // Options are written back at once through Xml.SaveOptions right after loading.
        qlmOptions = LoadOptions();

        // save the options
        Xml.SaveOptions(qlmOptions);

        initialized = true;
        return initialized;
      }
      catch (Exception ex)
      {
        errorMsg = string.Format("Error Initializing\r\n{0}\r\n{1}", ex.Message, ex.StackTrace);
        // If events.Initialize itself threw, there is no log handle, so the error is only returned
        // through errorMsg.
        if (m_evtLog != null)
          events.WriteItem(m_evtLog, ex, errorMsg, 65, "Initialize");
      }

      return initialized;
    }

    #endregion Event Log

    #region RegisterLicense

    /// <summary>
    /// Writes both keys under LocalMachine, creating the key if it is missing, and then under
    /// CurrentUser, but only if that key already exists. Returns true if either write succeeded.
    /// Whatever the registry outcome, the keys are also kept in memory and pushed to LicenseCheck
    /// for the running session.
    /// </summary>
    public static bool RegisterLicense(string activationKey, string computerKey)
    {
      RegistryKey rk1, rk2;
      string strKey;
      bool bRet = false;

      rk1 = Microsoft.Win32.Registry.LocalMachine;
      // Path.Combine is used here only to join registry path segments with backslashes.
      strKey = Path.Combine(StringTable.Lookup(150651), MANUFACTURER_NAME);
      strKey = Path.Combine(strKey, PRODUCT_NAME);
      try
      {
        // Writing under LocalMachine normally needs administrative rights on Windows. A failure
        // here is logged, and the method still goes on to try CurrentUser.
        rk2 = rk1.OpenSubKey(strKey, true);
        if (rk2 == null)
          rk2 = rk1.CreateSubKey(strKey);

        if (rk2 != null)
        {
          rk2.SetValue(ACTIVATIONKEY, activationKey);
          rk2.SetValue(LICENSEKEY, computerKey);
          bRet = true;
        }
      }
      catch (Exception ex)
      {
        // Only the last four characters of the computer key reach the log, through MaskKey.
        events.WriteEventError(ex, String.Format("Could not store license information: {0}.", MaskKey(computerKey)), 85, StringTable.Lookup(150661));
      }
      try
      {
        // CurrentUser is opened but never created here, so the per-user copy is only refreshed
        // when it already exists.
        rk2 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(strKey, true);
        if (rk2 != null)
        {
          rk2.SetValue(ACTIVATIONKEY, activationKey);
          rk2.SetValue(LICENSEKEY, computerKey);
          bRet = true;
        }
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, String.Format("Could not store license information: {0}.", MaskKey(computerKey)), 90, StringTable.Lookup(150661));
      }

      // These assignments run even when both registry writes failed, so validation in this process
      // uses the new keys.
      appActivationKey = activationKey;
      appLicenseKey = computerKey;
      LicenseCheck.ActivationKey = activationKey;
      LicenseCheck.ComputerKey = computerKey;
      return bRet;
    }

    /// <summary>
    /// For example, "ABCD-1234-WXYZ" becomes "****WXYZ". Null, empty or four-or-fewer-character
    /// keys give just "****", so a short key is never shown in full.
    /// </summary>
    private static string MaskKey(string key)
    {
      if (string.IsNullOrEmpty(key) || key.Length <= 4)
        return "****";
      return "****" + key.Substring(key.Length - 4);
    }

    #endregion RegisterLicense

    #region GetRegisteredLicense

    /// <summary>
    /// Reads Software\manufacturer\product under CurrentUser first and then under LocalMachine.
    /// Values found under LocalMachine overwrite those from CurrentUser because they are read
    /// second. Returns true if any value was found in either hive, and values not found stay empty.
    /// A registry value that is not a string makes the cast throw, which is caught and logged.
    /// </summary>
    public static bool GetRegisteredLicense(out string activationKey, out string computerKey)
    {
      RegistryKey rk1, rk2;
      string strKey;
      object objVal;
      bool bRet = false;

      activationKey = string.Empty;
      computerKey = string.Empty;
      rk1 = Microsoft.Win32.Registry.CurrentUser;
      strKey = String.Format(@"Software\{0}", MANUFACTURER_NAME);
      strKey = String.Format(@"{0}\{1}", strKey, PRODUCT_NAME);
      try
      {
        // The key is opened read-only.
        rk2 = rk1.OpenSubKey(strKey, false);
        if (rk2 != null)
        {
          objVal = rk2.GetValue(LICENSEKEY);
          if (objVal != null)
          {
            computerKey = (string)objVal;
            bRet = true;
          }
          objVal = rk2.GetValue(ACTIVATIONKEY);
          if (objVal != null)
          {
            activationKey = (string)objVal;
            bRet = true;
          }
        }
      }
      catch (Exception ex)
      {
        // Event id 95 with the Error category cast from EventType.
        eventlog.WriteEntry(String.Format("Could not get license information: {0}.", ex.Message), EventLogEntryType.Error, 95, (short)EventType.Error);
      }

      try
      {
        rk1 = Microsoft.Win32.Registry.LocalMachine;
        strKey = String.Format(@"Software\{0}", MANUFACTURER_NAME);
        strKey = String.Format(@"{0}\{1}",strKey, PRODUCT_NAME);

        rk2 = rk1.OpenSubKey(strKey, false);
        if (rk2 != null)
        {
          objVal = rk2.GetValue(LICENSEKEY);
          if (objVal != null)
          {
            computerKey = (string)objVal;
            bRet = true;
          }
          objVal = rk2.GetValue(ACTIVATIONKEY);
          if (objVal != null)
          {
            activationKey = (string)objVal;
            bRet = true;
          }
        }
      }
      catch (Exception ex)
      {
        eventlog.WriteEntry(String.Format("Could not get license information: {0}.", ex.Message), EventLogEntryType.Error, 100, (short)EventType.Error);
      }

      return bRet;
    }

    #endregion GetRegisteredLicense

    #region GetApplicationDataFolder

    /// <summary>
    /// Builds roaming ApplicationData\manufacturer\product as a path only. Nothing is created on
    /// disk.
    /// </summary>
    public static string GetApplicationDataFolder()
    {
      return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), MANUFACTURER_NAME), PRODUCT_NAME);
    }

    #endregion GetApplicationDataFolder

    #region CheckLicenseEx

    /// <summary>
    /// Validates through LicenseCheck against the server and maps the outcome to m_eLicenseStatus.
    /// The state is set to invalid first, so an exception or a revoked key leaves it invalid. The
    /// licenseKey argument is used only when LicenseCheck has no activation key yet. On success
    /// licenseKey is replaced with the checker's key, and the feature flags are recomputed. The
    /// flags are left untouched on failure.
    /// </summary>
    public static bool CheckLicenseEx(ref string licenseKey, string strComputerID, ref string strMac, ref QlmLicenseLib.ELicenseType eType, ref string strMsg)
    {
      bool bRet = false;
      bool needsActivation;
      try
      {
        m_eLicenseStatus = ELicenseState.LicenseInvalid;
        if (string.IsNullOrEmpty(LicenseCheck.ActivationKey))
          LicenseCheck.ActivationKey = licenseKey;
        // UpdateActivationKey is called again after validation and at the end, so any key
        // LicenseCheck holds after ValidateLicense is picked up.
        UpdateActivationKey(LicenseCheck.ActivationKey);
        // A revoked key ends the check before any server validation, after logging a warning.
        if (IsRevokedKey(LicenseCheck.ActivationKey))
        {
          events.WriteEventWarning(StringTable.Lookup(149282), 80, StringTable.Lookup(149466));
          return false;
        }

        needsActivation = false;
        // Server validation is always requested here, whatever the checker held before.
        LicenseCheck.ValidateOnServer = true;
        if (LicenseCheck.ValidateLicense(ref needsActivation, ref strMsg))
        {
          SetLicense(LicenseCheck.License);
          UpdateActivationKey(LicenseCheck.ActivationKey);
          if (LicenseCheck.IsEvaluation)
            m_eLicenseStatus = ELicenseState.LicenseEvalOK;
          else if (needsActivation)
            m_eLicenseStatus = ELicenseState.LicenseNeedsActivation;
          else
            m_eLicenseStatus = ELicenseState.LicenseOK;
          bRet = true;

          licenseKey = LicenseCheck.ActivationKey;
          // Enterprise implies Pro, and Express is set only when none of the Pro, Enterprise or
          // Document bits is enabled. Example: a license with only FEATURE_QLM_ENT (0x0002) gives
          // Pro true, Ent true, Doc false and Express false.
          qlmProEnabled = LicenseCheck.IsFeatureEnabled(FEATURE_QLM_PRO) || LicenseCheck.IsFeatureEnabled(FEATURE_QLM_ENT);
          qlmDocProtectionEnabled = LicenseCheck.IsFeatureEnabled(FEATURE_QLM_DOC);
          qlmEntEnabled = LicenseCheck.IsFeatureEnabled(FEATURE_QLM_ENT);
          qlmExpressEnabled = !qlmProEnabled && !qlmDocProtectionEnabled && !qlmEntEnabled;
        }
        else
        {
          // The order decides the state when several conditions hold. Not-set comes first, then
          // expiry, which is only considered for evaluation or dated licenses. Next comes the 1024
          // bit of LicenseStatus, mapped to exceeded instances, then the offline-days server
          // error. Anything else is invalid.
          if (LicenseCheck.IsLicenseNotSet)
            m_eLicenseStatus = ELicenseState.LicenseNotSet;
          else if ((LicenseCheck.IsEvaluation || LicenseCheck.HasExpiryDate) && LicenseCheck.IsExpired)
            m_eLicenseStatus = ELicenseState.LicenseExpired;
          else if (((int)LicenseCheck.LicenseStatus & 1024) != 0)
            m_eLicenseStatus = ELicenseState.LicenseExceededAllowedInstances;
          else if (LicenseCheck.ServerErrorCode == EServerErrorCode.ConnectionToServer_MaxDaysOfflineExceeded)
            m_eLicenseStatus = ELicenseState.LicenseOffline;
          else
            m_eLicenseStatus = ELicenseState.LicenseInvalid;
        }

        UpdateActivationKey(LicenseCheck.ActivationKey);
        // The validation message is kept in licenseEvaluationMessage whatever the outcome, and it
        // is logged with the masked key.
        licenseEvaluationMessage = strMsg;
        events.WriteEventInfo(String.Format(StringTable.Lookup(149393), MaskKey(licenseKey), strComputerID, m_eLicenseStatus, strMsg), 5, StringTable.Lookup(149466));
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, StringTable.Lookup(146656), 35, StringTable.Lookup(149466));
        bRet = false;
      }
      return bRet;
    }

    #endregion CheckLicenseEx

    #region AnalyticsUpdateLastAccessedDate

    /// <summary>
    /// Thin wrapper around LicenseCheck.UpdateLastAccessedDate. An exception is logged and reported
    /// as false.
    /// </summary>
    public static bool AnalyticsUpdateLastAccessedDate()
    {
      bool bRet = false;
      try
      {
        bRet = LicenseCheck.UpdateLastAccessedDate();
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, StringTable.Lookup(147013), 35, StringTable.Lookup(147097));
      }
      return bRet;
    }

    #endregion AnalyticsUpdateLastAccessedDate

    #region GetQlmWebServiceUrl

    /// <summary>
    /// Fetches the web service URL text from COMPANY_URL plus a fixed suffix, going through the
    /// proxy when one is enabled with a server URL. An empty reply falls back to the options value,
    /// whose own default is COMPANY_URL plus another suffix. qlmOptions must already be loaded, as
    /// Initialize does.
    /// </summary>
    public static string GetQlmWebServiceUrl(ref string strErrors)
    {
      string url = COMPANY_URL + StringTable.Lookup(143714);
      string defaultUrl = qlmOptions.GetValue(StringTable.Lookup(143815), COMPANY_URL + StringTable.Lookup(143766));
      strErrors = string.Empty;
      string proxyUrl = string.Empty;
      string proxyUser = string.Empty;
      string proxyPassword = string.Empty;
      if (QlmLicenseLib.QlmProxyData.proxyData != null)
      {
        if (QlmLicenseLib.QlmProxyData.proxyData.useProxy && !string.IsNullOrEmpty(QlmLicenseLib.QlmProxyData.proxyData.serverUrl))
        {
          proxyUrl = QlmLicenseLib.QlmProxyData.proxyData.serverUrl;
          proxyUser = QlmLicenseLib.QlmProxyData.proxyData.username;
          // The stored proxy password is decrypted with ISGUIDE before use. The same is done in
          // SetupProxyServer.
          proxyPassword = Encryption.Decrypt(QlmLicenseLib.QlmProxyData.proxyData.password, ISGUIDE);
        }
      }
      string webServiceUrl = NetUtils.ReadUrl(url, proxyUrl, proxyPassword, proxyUser, ref strErrors);
      if (webServiceUrl.Length == 0)
        webServiceUrl = defaultUrl;
      return webServiceUrl;
    }

    #endregion GetQlmWebServiceUrl

    #region CheckForUpdates

    /// <summary>
    /// Returns true only when the server reports a strictly newer version. Version compares part by
    /// part as numbers, so a server value of "17.10" against a local "17.3" returns true. An empty
    /// reply sets lastVersion to thisVersion, so the result is false and error holds the response.
    /// A malformed version string throws and is reported as false.
    /// </summary>
    public static bool CheckForUpdates(ref Version thisVersion, ref Version lastVersion, ref string downloadUrl, ref string notes, ref string error)
    {
      string response;
      bool bRet = false;
      string latestVersion = string.Empty;
      error = string.Empty;
      try
      {
        thisVersion = new Version(SOFTWARE_VERSION);
        response = string.Empty;
        // Proxy settings are pushed onto the shared checker before the request goes out.
        SetupProxyServer();
        latestVersion = LicenseCheck.GetLatestVersion(string.Empty, PRODUCT_ID, MAJOR_VERSION, MINOR_VERSION, ref downloadUrl, ref notes, ref response);
        if (latestVersion.Length > 0)
        {
          lastVersion = new Version(latestVersion);
        }
        else
        {
          error = response;
          lastVersion = thisVersion;
          events.WriteEventWarning(StringTable.Lookup(143493) + response, 75, StringTable.Lookup(144224));
        }
        if (lastVersion > thisVersion)
          bRet = true;
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, String.Format(StringTable.Lookup(144233), SOFTWARE_VERSION, latestVersion), 60, StringTable.Lookup(144224));
        bRet = false;
      }
      return bRet;
    }

    /// <summary>
    /// Same comparison as the other overload, but the query also sends the activation and computer
    /// keys. On an empty reply, the response is parsed as license results only to get readable
    /// error text for error and the log.
    /// </summary>
    public static bool CheckForUpdates(string activationKey, string computerKey, ref Version thisVersion, ref Version lastVersion, ref string downloadUrl, ref string notes, ref string error)
    {
      string response;
      bool bRet = false;
      string latestVersion = string.Empty;
      error = string.Empty;
      try
      {
        thisVersion = new Version(SOFTWARE_VERSION);
        response = string.Empty;
        SetupProxyServer();
        // latestVersion is also passed by ref, but the return value assigned here is what the code
        // uses afterwards.
        latestVersion = LicenseCheck.GetLatestVersionEx(string.Empty, activationKey, computerKey, PRODUCT_ID, MAJOR_VERSION, MINOR_VERSION, ref latestVersion, ref downloadUrl, ref notes, ref response);
        if (latestVersion.Length > 0)
        {
          lastVersion = new Version(latestVersion);
        }
        else
        {
          lastVersion = thisVersion;
          ILicenseInfo licenseInfo = new LicenseInfo();
          QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
          license.ParseLicenseResultsEx(response, ref licenseInfo, ref error);
          events.WriteEventWarning(StringTable.Lookup(144185) + error, 105, StringTable.Lookup(144375));
        }
        if (lastVersion > thisVersion)
          bRet = true;
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, String.Format(StringTable.Lookup(144124), SOFTWARE_VERSION, latestVersion), 110, StringTable.Lookup(144375));
        bRet = false;
      }
      return bRet;
    }

    #endregion CheckForUpdates

    #region CheckLicenseFile

    /// <summary>
    /// Validates the license file with an empty path and ISGUIDE. Only one exact status value
    /// counts as valid. Any other value, including the 0 left when the call throws, takes the
    /// failure path. That path builds the message, logs the status and sets the state to invalid.
    /// </summary>
    public static bool CheckLicenseFile(ref string strMsg)
    {
      bool bRet = false;
      ulong status = 0;
      try
      {
        QlmLicense license = new QlmLicense(true, string.Empty, string.Empty, string.Empty, false);
        status = license.ValidateLicenseFile(string.Empty, ISGUIDE);
        if (status == 2594505779ul)
          bRet = true;
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, StringTable.Lookup(145018), 40, StringTable.Lookup(141318));
        bRet = false;
      }

      if (!bRet)
      {
        strMsg = GetLicenseErrorMessage();
        events.WriteEventWarning(String.Format(StringTable.Lookup(141492), status), 45, StringTable.Lookup(141318));
        SetLicenseState(ELicenseState.LicenseInvalid);
        licenseEvaluationMessage = strMsg;
      }
      return bRet;
    }

    #endregion CheckLicenseFile

    #region GetDoc

    /// <summary>
    /// Returns the shared doc field as it is. The field starts as null.
    /// </summary>
    public static System.Xml.XmlDocument GetDoc()
    {
      return doc;
    }

    #endregion GetDoc

    #region ProductsFile

    public static string ProductsFile
    {
      get { return productsFile; }
      set { productsFile = value; }
    }

    #endregion ProductsFile

    #region static vars/properties
    private static string productsFile = String.Empty;
    private static System.Xml.XmlDocument doc = null;
    /// <summary>
    /// Assigned in Initialize. GetQlmWebServiceUrl reads it.
    /// </summary>
    public static QlmOptions qlmOptions;
    public static QlmProductMgr productMgr = new QlmProductMgr();
    /// <summary>
    /// The four feature flags are recomputed only when CheckLicenseEx succeeds.
    /// </summary>
    public static Boolean qlmProEnabled = false;
    public static Boolean qlmEntEnabled = false;
    public static Boolean qlmDocProtectionEnabled = false;
    public static Boolean qlmExpressEnabled = false;
    /// <summary>
    /// Backing field for the lazily created LicenseCheck property.
    /// </summary>
    private static QLM.Internal.LicenseCheck licenseChecker = null;

    public const string IS_APP_FILENAME = "products.xml";
    /// <summary>
    /// Image indexes used by the parse methods. ParseResults1 uses -1 to mean that no image was
    /// chosen.
    /// </summary>
    public const int IMG_OK = 0;
    public const int IMG_WARNING = 1;
    public const int IMG_ERROR = 2;
    public const string SYSTRAY_EXE_NAME = "GarmeFen.exe";
    public const string QLM_AGENT_SERVICE = "QlmAgentSvcNetCore";

    /// <summary>
    /// Each feature is a separate bit so that they can be queried one at a time through
    /// IsFeatureEnabled. CheckLicenseEx reads the Pro, Enterprise and Document bits.
    /// </summary>
    public const int FEATURE_QLM_PRO = 0x0001;
    public const int FEATURE_QLM_ENT = 0x0002;
    public const int FEATURE_QLM_DOC = 0x0004;
    public const int FEATURE_QLM_SDK = 0x0008;

    /// <summary>
    /// Chooses the branch in the two-argument EncryptData. It starts as false.
    /// </summary>
    private static bool useNewEncryption = false;
    private static bool bUseClientCulture = false;
    public static bool UseClientCulture
    {
      get { return bUseClientCulture; }
      set { bUseClientCulture = value; }
    }
    private static bool bEnableMultiByte = true;
    public static bool EnableMultiByte
    {
      get { return bEnableMultiByte; }
      set { bEnableMultiByte = value; }
    }
    /// <summary>
    /// Set once from StringTable when the type is initialized, and can be replaced through the
    /// property.
    /// </summary>
    private static string defaultEngineVersion = StringTable.Lookup(194770);
    public static string DefaultEngineVersion
    {
      get { return defaultEngineVersion; }
      set { defaultEngineVersion = value; }
    }

    // QLM variables
    public static int dashboardRecentOrders = 10;
    public static int dashboardUpcomingRenewals = 10;
    public static int activeCustomerThreshold = 5;


    #endregion static vars/properties

    #region EncryptData

    /// <summary>
    /// In the AES branch, data and the current tick count, joined by a separator from StringTable,
    /// are encrypted with encryptionKey. In the other branch, the CPU id, key, data and ticks are
    /// joined with the same separator and encrypted using the GetCPU value as the key. Appending
    /// DateTime.Now ticks makes the plaintext differ from call to call.
    /// </summary>
    public static string EncryptData(string data, string encryptionKey)
    {
      if (useNewEncryption)
      {
        DateTime dateTime = DateTime.Now;
        long ticks = dateTime.Ticks;
        return Encryption.EncryptDataAES(String.Concat(data, StringTable.Lookup(142125), ticks.ToString()), encryptionKey);
      }
      else
      {
        DateTime dateTime = DateTime.Now;
        long ticks = dateTime.Ticks;
        return Encrypt(String.Concat(new string[] { QlmApp.GetCPU(), StringTable.Lookup(142125), encryptionKey, StringTable.Lookup(142125), data, StringTable.Lookup(142125), ticks.ToString() }), QlmApp.GetCPU());
      }
    }

    /// <summary>
    /// Same as the two-argument overload, but the caller picks the branch. Its separator comes from
    /// a different StringTable entry than that overload's.
    /// </summary>
    public static string EncryptData(string data, string encryptionKey, bool newEncryption)
    {
      if (newEncryption)
      {
        DateTime dateTime = DateTime.Now;
        long ticks = dateTime.Ticks;
        return Encryption.EncryptDataAES(String.Concat(data, StringTable.Lookup(142305), ticks.ToString()), encryptionKey);
      }
      else
      {
        DateTime dateTime = DateTime.Now;
        long ticks = dateTime.Ticks;
        return Encrypt(String.Concat(new string[] { QlmApp.GetCPU(), StringTable.Lookup(142305), encryptionKey, StringTable.Lookup(142305), data, StringTable.Lookup(142305), ticks.ToString() }), QlmApp.GetCPU());
      }
    }

    #endregion EncryptData

    #region ParseResults1

    //
    // Parse the response and output appropriate message
    //
    public static void ParseResults1(string results, string encKey,
      bool saveLicenseXml, out string output, out int imageIndex, out string data, ref bool hasErrors)
    {
      // Looks for known child elements under one root node and builds output from them. The image
      // index is whichever branch wrote last, so a data or activation key node sets IMG_OK even
      // after an info node set IMG_ERROR. hasErrors stays true in that case. hasErrors is only
      // ever set to true here, so callers must start it false. Null results leave output empty and
      // imageIndex at -1.
      string responseKey, saveKey, xmlName;
      XmlNode node;

      output = string.Empty;
      data = string.Empty;
      imageIndex = -1;
      try
      {
        if (results == null)
        {
          hasErrors = true;
          return;
        }

        XmlDocument xDoc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external resources named in the response.
        xDoc.XmlResolver = null;
        xDoc.LoadXml(results);

        XmlNode node1 = NetUtils.FindXMLNode(xDoc, StringTable.Lookup(142255));

        // If the root node is not found, nothing further is set: output stays empty and imageIndex
        // stays -1.
        if (node1 != null)
        {
          XmlNode resultsNode,
            errorNode,
            activationKeyNode,
            infoNode,
            dataNode;
          resultsNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(142267));
          if (resultsNode != null)
          {
            output = resultsNode.InnerText;
            imageIndex = IMG_OK;
          }
          errorNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(142625));
          if (errorNode != null)
          {
            // An error node is only logged. It adds no text to output and does not set hasErrors.
            events.WriteEventError(errorNode.InnerText, 55, "ParseResults");
          }
          infoNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(140644));
          if (infoNode != null)
          {
            output = output + StringTable.Lookup(140799);
            output = output + infoNode.InnerText;
            imageIndex = IMG_ERROR;
            hasErrors = true;
          }
          dataNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(140797));
          if (dataNode != null)
          {
            data = dataNode.InnerText;
            output = output + String.Format(StringTable.Lookup(140792), data);
            imageIndex = IMG_OK;
          }

          // The response key, save key and XML name are read as siblings under the root. The
          // license file is written to UserDir as the XML name plus an extension, only when that
          // name is present and saveLicenseXml is true.
          activationKeyNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(140708));
          if (activationKeyNode != null)
          {
            saveKey = string.Empty;
            xmlName = string.Empty;
            responseKey = string.Empty;
            node = NetUtils.FindXMLNode(node1, StringTable.Lookup(140718));
            if (node != null)
              responseKey = node.InnerText;
            node = NetUtils.FindXMLNode(node1, StringTable.Lookup(140722));
            if (node != null)
              saveKey = node.InnerText;
            node = NetUtils.FindXMLNode(node1, StringTable.Lookup(140677));
            if (node != null)
            {
              xmlName = node.InnerText;
              if (saveLicenseXml)
              {
                string strFile = Path.Combine(UserDir, xmlName + StringTable.Lookup(140433));
                Encryption.CreateLicenseFile(strFile, responseKey, saveKey, xmlName, encKey);
              }
            }

            data = activationKeyNode.InnerText;

            output = output + String.Format(StringTable.Lookup(141156), data, saveKey, responseKey, xmlName);
            imageIndex = IMG_OK;
          }
        }
      }
      catch (Exception ex)
      {
        imageIndex = IMG_ERROR;
        hasErrors = true;
        output = string.Format("Exception occurred\r\nMessage={0}\r\nResults={1}", ex.Message, results);
        return;
      }
    }

    #endregion ParseResults1

    /// <summary>
    /// Delegates parsing to QlmLicense.ParseLicenseResultsEx. Null results return null rather than
    /// a LicenseInfo, so callers must check. On success data prefers licenseInfo.data and falls
    /// back to licenseData, and hasErrors is cleared. After an exception the partly filled
    /// LicenseInfo is still returned, with hasErrors set.
    /// </summary>
    public static ILicenseInfo ParseResults(string results, string encKey,
      bool saveLicenseXml, out string output, out string data, ref bool hasErrors)
    {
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

        QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        string strOutput = string.Empty;
        if (license.ParseLicenseResultsEx(results, ref licenseInfo, ref strOutput))
        {
          output = strOutput;
          hasErrors = false;
          if (licenseInfo.data.Length > 0)
            data = licenseInfo.data;
          else
            data = licenseInfo.licenseData;
        }
        else
        {
          output = strOutput;
          hasErrors = true; // there was an error
        }
      }
      catch (Exception ex)
      {
        hasErrors = true;
        output = string.Format("Exception occurred\r\nMessage={0}\r\nResults={1}", ex.Message, results);
        return licenseInfo;
      }
      return licenseInfo;
    }

    /// <summary>
    /// Reports results as a list of OutputStatus entries. A successful parse gives the main message
    /// and, when present, the certificate error message, both marked IMG_OK. A failed parse or an
    /// exception gives one IMG_ERROR entry. Null results leave the list empty with hasErrors true.
    /// </summary>
    public static void ParseResults(string results, string encKey,
      bool saveLicenseXml, out List<OutputStatus> output, out string data, ref bool hasErrors)
    {
      output = new List<OutputStatus>();
      data = string.Empty;

      try
      {
        if (results == null)
        {
          hasErrors = true;
          return;
        }

        QlmLicense license = new QlmLicense(false, string.Empty, string.Empty, string.Empty, false);
        ILicenseInfo licenseInfo = new LicenseInfo();
        string strOutput = string.Empty;
        if (license.ParseLicenseResultsEx(results, ref licenseInfo, ref strOutput))
        {
          OutputStatus status = new OutputStatus(strOutput, IMG_OK);
          output.Add(status);
          if (licenseInfo.certErrorMessage.Length > 0)
          {
            status = new OutputStatus(licenseInfo.certErrorMessage, IMG_OK);
            output.Add(status);
          }
          hasErrors = false;
          if (licenseInfo.data.Length > 0)
            data = licenseInfo.data;
          else
            data = licenseInfo.licenseData;
        }
        else
        {
          output.Add(new OutputStatus(strOutput, IMG_ERROR));
          hasErrors = true; // there was an error
        }
      }
      catch (Exception ex)
      {
        output.Add(new OutputStatus(string.Format("Exception occurred\r\nMessage={0}\r\nResults={1}", ex.Message, results), IMG_ERROR));
        hasErrors = true;
        return;
      }
    }

    #region ParseAllResults

    //
    // Parse the response and output all messages
    //
    public static void ParseAllResults(string results, string encKey,
      bool saveLicenseXml, ArrayList output, ArrayList imageIndex, out string data, ref bool hasErrors)
    {
      // Runs the prefixed overload with an empty prefix. Items added there reach the caller
      // because the ArrayList objects are shared, and only replacing the references would stay
      // local to this wrapper.
      ParseAllResults(results, string.Empty, encKey, saveLicenseXml, ref output, ref imageIndex, out data, ref hasErrors);
    }

    /// <summary>
    /// Walks every child of the root in document order. Each recognised element adds one text to
    /// output and one image index to imageIndex, so the two lists grow together. Unrecognised
    /// elements add nothing. Empty or null results add "NULL" with IMG_ERROR. A missing root leaves
    /// node1 null, and the ChildNodes read then throws into the catch block.
    /// </summary>
    public static void ParseAllResults(string results, string prefix, string encKey,
      bool saveLicenseXml, ref ArrayList output, ref ArrayList imageIndex, out string data, ref bool hasErrors)
    {
      string responseKey, saveKey, xmlName;
      string output1;
      XmlNode node, responseNode;
      data = string.Empty;
      try
      {
        if (string.IsNullOrEmpty(results))
        {
          hasErrors = true;
          output.Add("NULL");
          imageIndex.Add(IMG_ERROR);
          return;
        }

        XmlDocument xDoc = new XmlDocument();
        xDoc.XmlResolver = null;
        xDoc.LoadXml(results);

        XmlNode node1 = NetUtils.FindXMLNode(xDoc, StringTable.Lookup(138086));

        XmlNodeList list = node1.ChildNodes;
        if (list != null)
        {
          IEnumerator ienum = list.GetEnumerator();
          while (ienum.MoveNext())
          {
            node = (XmlNode)ienum.Current;
            output1 = node.InnerText;
            // The prefix goes on each node's text before it is stored, so data also carries the
            // prefix.
            if (!string.IsNullOrEmpty(prefix))
              output1 = String.Concat(prefix, output1);
            if (node.Name == StringTable.Lookup(138098))
            {
              output.Add(output1);
              imageIndex.Add(IMG_OK);
            }
            if (node.Name == StringTable.Lookup(138107))
            {
              output.Add(output1);
              imageIndex.Add(IMG_WARNING);
            }
            if (node.Name == StringTable.Lookup(138063))
            {
              output.Add(output1);
              imageIndex.Add(IMG_ERROR);
              hasErrors = true;
            }
            // When several data elements appear, data keeps the text of the last one.
            if (node.Name == StringTable.Lookup(138033))
            {
              data = output1;
              output.Add(String.Format("\r\nData={0}", data));
              imageIndex.Add(IMG_OK);
            }
            if (node.Name == StringTable.Lookup(138200))
            {
              saveKey = string.Empty;
              xmlName = string.Empty;
              responseKey = string.Empty;
              // These values are searched from the root node1, not from the current child, so
              // every activation key entry sees the same save key, response key and name.
              responseNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(138925));
              if (responseNode != null)
                responseKey = responseNode.InnerText;
              responseNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(138929));
              if (responseNode != null)
                saveKey = responseNode.InnerText;
              responseNode = NetUtils.FindXMLNode(node1, StringTable.Lookup(138884));
              if (responseNode != null)
              {
                xmlName = responseNode.InnerText;
                if (saveLicenseXml)
                  Encryption.CreateLicenseFile(Path.Combine(UserDir, xmlName + StringTable.Lookup(135590)), responseKey, saveKey, xmlName, encKey);
              }

              data = output1;
              output.Add(String.Format(StringTable.Lookup(136673), data, saveKey, responseKey, xmlName));
              imageIndex.Add(IMG_OK);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Entries added before the failure stay in the lists, and the exception text is appended
        // after them.
        imageIndex.Add(IMG_ERROR);
        output.Add(string.Format("Exception occurred\r\nMessage={0}\r\nResults={1}", ex.Message, results));
        hasErrors = true;
        return;
      }
    }


    #endregion ParseAllResults


    #region ProxyServer

    /// <summary>
    /// Copies the static proxy settings onto the shared LicenseCheck. With no proxy data, nothing
    /// changes. Credentials are set only when the proxy is on and has a server URL, and otherwise
    /// the earlier values stay.
    /// </summary>
    public static void SetupProxyServer()
    {
      string strPassword;

      if (QlmLicenseLib.QlmProxyData.proxyData != null)
      {
        LicenseCheck.UseProxy = QlmLicenseLib.QlmProxyData.proxyData.useProxy;
        if (QlmLicenseLib.QlmProxyData.proxyData.useProxy)
        {
          if (!string.IsNullOrEmpty(QlmLicenseLib.QlmProxyData.proxyData.serverUrl))
          {
            LicenseCheck.ProxyUrl = QlmLicenseLib.QlmProxyData.proxyData.serverUrl;
            LicenseCheck.ProxyUser = QlmLicenseLib.QlmProxyData.proxyData.username;
            strPassword = Encryption.Decrypt(QlmLicenseLib.QlmProxyData.proxyData.password, ISGUIDE);
            LicenseCheck.ProxyPassword = strPassword;
          }
        }

        LicenseCheck.UseProxyHost = QlmLicenseLib.QlmProxyData.proxyData.useProxyHost;
        if (QlmLicenseLib.QlmProxyData.proxyData.useProxyHost)
        {
          LicenseCheck.ProxyHost = QlmLicenseLib.QlmProxyData.proxyData.proxyHost;
          if (!string.IsNullOrEmpty(QlmLicenseLib.QlmProxyData.proxyData.proxyPort))
          {
            int port = -1;
            // int.TryParse sets port to 0 when the text is not a number, so bad port text gives 0,
            // not -1.
            int.TryParse(QlmLicenseLib.QlmProxyData.proxyData.proxyPort, out port);
            LicenseCheck.ProxyPort = port;
          }
        }
        else
        {
          // Turning off the proxy host clears the host and sets the port to -1.
          LicenseCheck.ProxyHost = string.Empty;
          LicenseCheck.ProxyPort = -1;
        }
      }
    }

    #endregion ProxyServer

    #region UpdateConfig

    /// <summary>
    /// Copies into the per-user config any sections of one named group that exist in a config
    /// mapped next to the entry assembly but are missing from the user file. Runs only when the
    /// user config file exists. A missing group in either file throws and is logged.
    /// </summary>
    public static void UpdateConfig()
    {
      System.Configuration.Configuration config, oldConfig;
      Assembly assembly;
      string strFile;
      ConfigurationSectionGroup userSettings, oldUserSettings;
      try
      {
        config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
        assembly = Assembly.GetEntryAssembly();

        ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap();
        fileMap.ExeConfigFilename = assembly.Location + StringTable.Lookup(135109);
        oldConfig = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

        strFile = config.FilePath;
        if (strFile.Length > 0 && File.Exists(strFile))
        {
          userSettings = config.SectionGroups[StringTable.Lookup(134769)];
          oldUserSettings = oldConfig.SectionGroups[StringTable.Lookup(134769)];

          foreach (ConfigurationSection section in oldUserSettings.Sections)
          {
            if (userSettings.Sections[section.SectionInformation.Name] == null)
            {
              // Each copy is a new instance of the same section type with the raw XML copied over.
              // Activator.CreateInstance needs a public parameterless constructor for this.
              ConfigurationSection copy = (ConfigurationSection)Activator.CreateInstance(section.GetType());
              copy.SectionInformation.SetRawXml(section.SectionInformation.GetRawXml());
              config.SectionGroups[StringTable.Lookup(134769)].Sections.Add(section.SectionInformation.Name, copy);
            }
          }

          // The merged configuration is saved in full, with forceSaveAll set, over the same file
          // path.
          config.SaveAs(strFile, ConfigurationSaveMode.Full, true);
        }
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, StringTable.Lookup(134724), 70, StringTable.Lookup(134707));
      }
    }


    #endregion UpdateConfig

    #region UpdateConfig
    
    /// <summary>
    /// Edits the per-user config XML directly. It makes sure the user settings group has a settings
    /// element and a theme element with two default attributes. It then adds a default child under
    /// theme when the XPath query finds no match. Nothing is done when the file does not exist.
    /// </summary>
    public static void UpdateConfig1()
    {
      System.Configuration.Configuration config;
      string strFile, strXml;
      XmlDocument xdoc;
      XmlNode userSettings, settings, theme, firstNode, node;
      XmlNodeList nodeList;
      StringWriter sw;
      UTF8Encoding encoding;
      XmlTextWriter textWriter;
      try
      {
        config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
        strFile = config.FilePath;
        if (strFile.Length > 0 && File.Exists(strFile))
        {
          //
          // Update the config file
          //
          xdoc = QlmLicenseLib.ConfigSettings.GetDoc(strFile);
          // As used here, SafeCreateNode is called with false first and, when that yields null,
          // called again or replaced by creating the node, for both settings and theme.
          userSettings = QlmLicenseLib.ConfigSettings.SafeCreateNode(xdoc, xdoc, StringTable.Lookup(133447), true);
          settings = QlmLicenseLib.ConfigSettings.SafeCreateNode(xdoc, userSettings, StringTable.Lookup(133494), false);
          if (settings == null)
          {
            // The new settings element goes before any existing child, so it becomes the group's
            // first child.
            firstNode = userSettings.FirstChild;
            settings = xdoc.CreateElement(StringTable.Lookup(133494));
            if (firstNode != null)
              userSettings.InsertBefore(settings, firstNode);
            else
              userSettings.AppendChild(settings);
          }

          theme = QlmLicenseLib.ConfigSettings.SafeCreateNode(xdoc, settings, StringTable.Lookup(133383), false);
          if (theme == null)
          {
            theme = QlmLicenseLib.ConfigSettings.SafeCreateNode(xdoc, settings, StringTable.Lookup(133383), true);
            QlmLicenseLib.ConfigSettings.SafeCreateAttribute(xdoc, theme, StringTable.Lookup(133386), StringTable.Lookup(133582));
            QlmLicenseLib.ConfigSettings.SafeCreateAttribute(xdoc, theme, StringTable.Lookup(133545), StringTable.Lookup(133556));
          }

          nodeList = xdoc.SelectNodes(StringTable.Lookup(133154));
          if (nodeList == null || nodeList.Count == 0)
          {
            node = xdoc.CreateElement(StringTable.Lookup(133136));
            QlmLicenseLib.ConfigSettings.SafeCreateAttribute(xdoc, node, StringTable.Lookup(133386), StringTable.Lookup(133962));
            QlmLicenseLib.ConfigSettings.SafeCreateAttribute(xdoc, node, StringTable.Lookup(133545), StringTable.Lookup(133144));
            QlmLicenseLib.ConfigSettings.SafeCreateAttribute(xdoc, node, StringTable.Lookup(133984), StringTable.Lookup(134013));
            QlmLicenseLib.ConfigSettings.SafeCreateElement(xdoc, node, StringTable.Lookup(133266), false);
            theme.AppendChild(node);
          }

          // config.Save runs before the hand-edited XML is written, so the XML written below is
          // the final content of the file.
          config.Save();

          sw = new StringWriter();
          // UTF8Encoding(false) writes no byte order mark. The indented text is built in memory
          // first and then written to the file verbatim with WriteRaw.
          encoding = new UTF8Encoding(false);
          textWriter = new XmlTextWriter(sw);
          textWriter.Formatting = System.Xml.Formatting.Indented;
          xdoc.WriteContentTo(textWriter);
          strXml = sw.ToString();
          using (XmlTextWriter fileWriter = new XmlTextWriter(strFile, encoding))
          {
            fileWriter.WriteRaw(strXml);
          }
        }
      }
      catch (Exception ex)
      {
        events.WriteEventError(ex, StringTable.Lookup(134135), 70, StringTable.Lookup(134054));
      }
    }


    #endregion UpdateConfig

    /// <summary>
    /// Returns true for null or empty input, or when the trimmed address matches a fixed
    /// StringTable value ignoring case.
    /// </summary>
    public static bool IsEmailNone(string email)
    {
      if (string.IsNullOrEmpty(email) || (String.Compare(email.Trim(), StringTable.Lookup(134678), true) == 0))
        return true;

      return false;
    }

    /// <summary>
    /// Matches the name ignoring case against the dark, medium and light lists, in that order, then
    /// checks two further lowercased names for dark, and defaults to Light. Example: "blue light"
    /// returns Medium. A null theme gets past the loops and throws at ToLower, so callers must pass
    /// a value.
    /// </summary>
    public static QlmApp.EThemeDarkness ThemeDarkness(string theme)
    {
      int i;
      string[] lightThemes = new string[]
      {
        "Light"
      };

      string[] mediumThemes = new string[]
      {
        "Blue Light",
        "Dark Chocolate",
        "Tahiti Dark Blue"
      };

      string[] darkThemes = new string[]
      {
        StringTable.Lookup(194706)
      };

      for (i = 0; i < darkThemes.Length; i++)
      {
        if (String.Compare(darkThemes[i], theme, true) == 0)
          return QlmApp.EThemeDarkness.Dark;
      }
      for (i = 0; i < mediumThemes.Length; i++)
      {
        if (String.Compare(mediumThemes[i], theme, true) == 0)
          return QlmApp.EThemeDarkness.Medium;
      }
      for (i = 0; i < lightThemes.Length; i++)
      {
        if (String.Compare(lightThemes[i], theme, true) == 0)
          return QlmApp.EThemeDarkness.Light;
      }

      string compareTheme = theme.ToLower();
      if (compareTheme == StringTable.Lookup(134886) || compareTheme == StringTable.Lookup(134881))
        return QlmApp.EThemeDarkness.Dark;

      return QlmApp.EThemeDarkness.Light;
    }

    /// <summary>
    /// Returns true only when internalUse is false and the lowercased URL equals one of three
    /// StringTable entries. Null or empty URLs give false.
    /// </summary>
    public static bool IsDemoLicenseServer(string url, bool internalUse)
    {
      if(!string.IsNullOrEmpty(url) && internalUse == false)
      {
        if(url.ToLower() == StringTable.Lookup(134838) || url.ToLower() == StringTable.Lookup(131428) || url.ToLower() == StringTable.Lookup(131333))
          return true;
      }
      return false;
    }

    /// <summary>
    /// Creates the checker on first use. All license, update and proxy methods here share this one
    /// instance, so keys and proxy settings set by one method carry into later calls. The setter
    /// can replace it.
    /// </summary>
    public static QLM.Internal.LicenseCheck LicenseCheck
    {
      get
      {
        if (licenseChecker == null)
          licenseChecker = new QLM.Internal.LicenseCheck(true, false, true);
        return licenseChecker;
      }
      set { licenseChecker = value; }
    }

    /// <summary>
    /// Returns true only when the lowercased email equals one fixed StringTable entry. Null or
    /// empty gives false.
    /// </summary>
    public static bool IsBratelorData(string email)
    {
      if (!string.IsNullOrEmpty(email))
      {
        if (email.ToLower() == StringTable.Lookup(131573))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Compares the URL to a list of StringTable entries ignoring case, or checks whether its
    /// lowercase form starts with a fixed prefix. A null URL fails every comparison and then throws
    /// at ToLower.
    /// </summary>
    public static bool IsDemoLicenseServer(string url)
    {
      if (String.Compare(url, StringTable.Lookup(131083), true) == 0 ||
        String.Compare(url, StringTable.Lookup(131675), true) == 0 ||
        String.Compare(url, StringTable.Lookup(131825), true) == 0 ||
        String.Compare(url, StringTable.Lookup(131752), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132463), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132404), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132600), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132499), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132135), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132331), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132270), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132987), true) == 0 ||
        String.Compare(url, StringTable.Lookup(132926), true) == 0 ||
        String.Compare(url, StringTable.Lookup(133105), true) == 0 ||
        String.Compare(url, StringTable.Lookup(131083), true) == 0 ||
        url.ToLower().StartsWith(StringTable.Lookup(133044)))
        return true;

      return false;
    }

    #region OutputStatus
    /// <summary>
    /// Pairs one message with an IMG_OK or IMG_ERROR index for the list form of ParseResults.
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
    #endregion OutputStatus

    #region Enums
    /// <summary>
    /// The non-zero values are distinct bits. The Description attributes carry the display text.
    /// </summary>
    public enum EAggregateEmails : int
    {
      [Description("Do Not Aggregate")]
      DoNotAggregate = 0,
      [Description("Per Subscription")]
      PerSubscription = 1,
      [Description("Per Order")]
      PerOrder = 2,
      [Description("Per Email")]
      PerEmail = 4,
      [Description("Per UserGroup")]
      PerUserGroup = 8,
    }

    /// <summary>
    /// The values run from 0 to 3, so unlike the bit-valued enums they are not meant to be
    /// combined.
    /// </summary>
    public enum EProductOverwriteOptions : int
    {
      [Description("Not Set")]
      None = 0,
      [Description("Overwrite Existing Products")]
      Overwrite = 1,
      [Description("Overwrite All Products, discard new products")]
      OverwriteAndDiscard = 2,
      [Description("Do not Overwrite")]
      DoNotOverwrite = 3,
    }

    /// <summary>
    /// Each recipient is a separate bit. For example, Customer together with
    /// OrganizationPrimaryContact gives 5.
    /// </summary>
    public enum ESendMailTo : int
    {
      [Description("Customer")]
      Customer = 1,
      [Description("User Group Owner")]
      UserGroupOwner = 2,
      [Description("Organization Primary Contact")]
      OrganizationPrimaryContact = 4,
      [Description("Organization Secondary Contact")]
      OrganizationSecondaryContact = 8,
      [Description("Email Distribution List")]
      EmailDistributionList = 16,
    }

    /// <summary>
    /// Returned by ThemeDarkness.
    /// </summary>
    public enum EThemeDarkness : int
    {
      Light = 0,
      Medium = 1,
      Dark = 2,
    }

    /// <summary>
    /// GetRegisteredLicense casts Error to short and passes it as the event log category.
    /// </summary>
    public enum EventType : int
    {
      Error = 1,
      Warning = 2,
      Information = 4,
      Verbose = 8,
    }
    #endregion Enums
  }
  #endregion QlmApp
}
