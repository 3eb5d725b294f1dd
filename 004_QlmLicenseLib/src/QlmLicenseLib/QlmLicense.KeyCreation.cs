/*
 * Exposes license state held by the netLicenseMgr engine and web-service settings held by wsUtils
 * as properties, and issues new activation keys through a license server. Most properties are thin
 * pass-throughs; a few add rules, such as Version checking the value against qlmVersions and
 * LogFile deriving a second runtime log path. Every key-creation method follows one path: show the
 * nag dialog, set the service URL, encrypt the email with AdminEncryptionKey, then call either the
 * REST extensions when UseNetCoreServer says so or the SOAP QlmService, blocking on its result. A
 * WebException caught around the call becomes an error string in the out parameter rather than an
 * exception.
 */
using Microsoft.Win32;
using QlmLicenseLib.QlmWebService;
using VelsaTo;
using System;
using System.IO;
using System.Net;
using System.Resources;
using System.Security;
using QlmServerUtils;

namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        /// <summary>
        /// Builds a string from the four feature sets 0 to 3, appending one BuildFeatureString
        /// piece for each set whose engine value is above zero. For example, if only set 1 returns
        /// 5, the result is BuildFeatureString("1", "5"). It returns an empty string when
        /// UseDotNetLib is off or when no set has a positive value.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public string GetFeaturesAsString()
        {
            if (UseDotNetLib == false)
            {
                return String.Empty;
            }

            string returnString = String.Empty;
            int isFeatureEnabled = 0;
            for (int i = 0; i < 4; i++)
            {
                // A value of zero or below means the set has nothing enabled and is skipped.
                isFeatureEnabled = netLicenseMgr.GetFeatures(i);
                if (isFeatureEnabled > 0)
                {
                    returnString+= BuildFeatureString(i.ToString(), isFeatureEnabled.ToString());
                }
            }
            return returnString;
        }

        /// <summary>
        /// These version and product values are read from the engine on each access, and every
        /// key-creation method below sends them to the server to identify the product.
        /// </summary>
        public int ProductID { [System.Security.SecuritySafeCritical] get {return netLicenseMgr.ProductID;} }
        public int MajorVersion { [System.Security.SecuritySafeCritical] get {return netLicenseMgr.MajorVersion;} }
        public int MinorVersion { [System.Security.SecuritySafeCritical] get {return netLicenseMgr.MinorVersion;} }
        
        /// <summary>
        /// Always checks feature set 0; use IsFeatureEnabledEx to check a feature in another set.
        /// </summary>
        [System.Security.SecuritySafeCritical]
        public bool IsFeatureEnabled(int featureID)
        {
            return netLicenseMgr.IsFeatureEnabled(0, featureID);
        }
        [System.Security.SecuritySafeCritical]
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            return netLicenseMgr.IsFeatureEnabled(featureSet, featureID);
        }
        public int DaysLeft { [System.Security.SecuritySafeCritical]get { return netLicenseMgr.DaysLeft; } }
        /// <summary>
        /// Reads and writes reach the engine only when UseDotNetLib is on. Otherwise the getter
        /// reports true and the setter discards the value.
        /// </summary>
        public bool ExpiryDateRoundHoursUp
        {
             [System.Security.SecuritySafeCritical]
            get
            {
                // Any exception from the engine also makes the getter report true rather than
                // propagate.
                try
                {
                    if (UseDotNetLib)
                    {
                        return netLicenseMgr.ExpiryDateRoundHoursUp;
                    }
                    else
                    {
                        return true;
                    }
                }
                catch { return true; }
            }
            
             set 
            {
                if (UseDotNetLib)
                {
                    netLicenseMgr.ExpiryDateRoundHoursUp = value;
                }
            }
        }
        public DateTime ExpiryDate { [System.Security.SecuritySafeCritical]get { return netLicenseMgr.ExpiryDate; } }
        public DateTime InstallationDate { [System.Security.SecuritySafeCritical] get { return netLicenseMgr.InstallationDate; } }
        
        /// <summary>
        /// Write-only. The engine gets the path with environment variables expanded, and if no
        /// static QlmLogFile is set yet, a sibling runtime log path is derived from the value as
        /// given, without expansion.
        /// </summary>
        public string LogFile { [System.Security.SecuritySafeCritical] set 
        {
            netLicenseMgr.LogFile = Environment.ExpandEnvironmentVariables(value);

            //Also set our own log file 
            if (String.IsNullOrEmpty(QlmLicense.QlmLogFile))
            {
                string ext = Path.GetExtension(value);

                // For example, "C:\logs\app.log" gives "C:\logs\app_RUNTIME.log". A bare name such
                // as "app.log" has an empty directory part, so the result is "app_RUNTIME.log".
                QlmLicense.QlmLogFile = Path.Combine(Path.GetDirectoryName(value), Path.GetFileNameWithoutExtension(value)) + "_RUNTIME" + ext;
            }           
        }}        
        
        /// <summary>
        /// Reading returns the engine's version. Writing first checks the value with WrapperVersion
        /// and stores either it or a fixed replacement in engineVersion before passing that to the
        /// engine.
        /// </summary>
        public string Version 
        { [System.Security.SecuritySafeCritical]get { 
            return netLicenseMgr.Version; 
        }
            [System.Security.SecuritySafeCritical]set 
            {
                // A null or empty value passes this check and is forwarded as given.
                if (WrapperVersion(value) == true)
                {
                    engineVersion = value;
                }
                else
                {
                    // Any non-empty version not found in qlmVersions is replaced by this fixed
                    // string.
                    engineVersion = "9.9.9.9";
                }
                netLicenseMgr.Version = engineVersion;
            }
        }

        /// <summary>
        /// Returns true for a null or empty string, or when the parsed version equals one of the
        /// entries in qlmVersions. Otherwise it returns false.
        /// </summary>
        private bool WrapperVersion(string ev)
        {
            if (String.IsNullOrEmpty(ev))
            {
                return true;
            }
            
            // The Version constructor throws on a malformed string, so a bad value makes the
            // Version setter throw before the engine is touched.
            Version givenVersion = new Version(ev);
            string[] qlmVersions = this.qlmVersions;
            Version qlmVersion = null;

            for (int i = 0; i < qlmVersions.Length; i++)
            {
                qlmVersion = new Version(qlmVersions[i]);
                if (qlmVersion == givenVersion)
                {
                    return true;
                }
            }
            return false; 
        }

        
        public ELicenseType LicenseType { [System.Security.SecuritySafeCritical]get { return (ELicenseType)netLicenseMgr.LicenseType; } }
        public int NumberOfLicenses { [System.Security.SecuritySafeCritical]get { return netLicenseMgr.NumberOfLicenses; } }

        #region "New Web Service Parameters"
        /// <summary>
        /// These proxy, redirect and key settings live on wsUtils, so they are shared with every
        /// web-service call that this instance makes through it.
        /// </summary>
        public string ProxyUser { get { return wsUtils.ProxyUser; } set { wsUtils.ProxyUser = value; } }
        public string ProxyPassword { get { return wsUtils.ProxyPassword; } set { wsUtils.ProxyPassword = value; } }
        public string ProxyDomain { get { return wsUtils.ProxyDomain; } set { wsUtils.ProxyDomain = value; } }
        public string ProxyHost { get { return wsUtils.ProxyHost; } set { wsUtils.ProxyHost = value; } }
        public int ProxyPort { get { return wsUtils.ProxyPort; } set { wsUtils.ProxyPort = value;}}
        public bool UseProxyServer { get { return wsUtils.UseProxy; } set { wsUtils.UseProxy = value;}}
        public bool UseProxyHost { get { return wsUtils.UseProxyHost; } set { wsUtils.UseProxyHost= value; } }
        public bool EnableRedirectUrl { get { return wsUtils.enableRedirectUrl; } set { wsUtils.enableRedirectUrl = value; } }
        public bool EnableDRSite { get { return wsUtils.EnableDRSite; } set { wsUtils.EnableDRSite = value; } }
        public string RedirectorUrl { get { return wsUtils.RedirectorUrl; } set { wsUtils.RedirectorUrl = value; } }
        /// <summary>
        /// Setting this key also copies it into AdminEncryptionKey when that key is still empty.
        /// Setting AdminEncryptionKey afterwards overrides the copy, while a key set beforehand is
        /// kept. The key-creation methods encrypt the email with AdminEncryptionKey.
        /// </summary>
        public string CommunicationEncryptionKey { get { return wsUtils.CommunicationEncryptionKey; } set { wsUtils.CommunicationEncryptionKey=value;  if (String.IsNullOrEmpty(wsUtils.AdminEncryptionKey)) wsUtils.AdminEncryptionKey = wsUtils.CommunicationEncryptionKey; } }
        public string AdminEncryptionKey { get { return wsUtils.AdminEncryptionKey; } set { wsUtils.AdminEncryptionKey=value; } }
        public string FloatingDbPassword { get { return wsUtils.FloatingDbPassword; } set { wsUtils.FloatingDbPassword = value; } }
        
        #endregion

        public string DefaultWebServiceUrl { get => defaultWebServiceUrl; set => defaultWebServiceUrl = value; }
        public string GUID { get => guid; set => guid = value; }

        public string EncryptionKey { get => encryptionKey; set => encryptionKey = value; }

        public bool VerifyTrust { get { return false; } set { } }

        public bool LimitTerminalServerInstances { get => limitTerminalServerInstances; set => limitTerminalServerInstances = value; }

        public bool FavorMachineLevelLicenseKey { get => favorMachineLevelLicenseKey; set => favorMachineLevelLicenseKey = value; }

        public bool ReadPreviousVersionKeys { get => readPreviousVersionKeys; set => readPreviousVersionKeys = value; }

        public bool ReadIsLicensePathFromRegistry { get => readIsLicensePathFromRegistry; set => readIsLicensePathFromRegistry = value; }

        public EStoreKeysTo StoreKeysLocation { get => storeKeysTo; set => storeKeysTo = value; }
        public EStoreKeysOptions StoreKeysOptions { get => storeKeysOption; set => storeKeysOption = value; }

        public bool DebugMode { get => debugMode; set => debugMode = value; }

        /// <summary>
        /// Gives other parts of this class and assembly direct access to the shared web-service
        /// helper.
        /// </summary>
        internal QlmWebServiceUtils WSUtils { get => wsUtils; set => wsUtils = value; }
        public bool Write32bitRegistryEntries { get => write32bitRegistryEntries; set => write32bitRegistryEntries = value; }

        public string PingDateFormat { get => pingDateFormat; set => pingDateFormat = value; }

        public string OverrideKeyStoreRegistry { get => overrideKeyStoreRegistry; set => overrideKeyStoreRegistry = value; }

        /// <summary>
        /// A static setting shared by all instances. The setter also passes the path to
        /// QlmLogEvent, so both loggers write to the same file.
        /// </summary>
        public static string QlmLogFile
        {
            get
            {
                try
                {
                    return qlmLogFile;
                }
                catch { return string.Empty; }
            }
            set
            {
                qlmLogFile = value;
                QlmLogEvent.QlmLogFile = value;
            }
        }

        public QlmEncryptionAlgorigthm EncryptionAlgorithm { get => encryptionAlgorithm; set => encryptionAlgorithm = value; }

        public int ExeWrapperShowWizardBeforeExpiry { get => exeWrapperShowWizardBeforeExpiry; set => exeWrapperShowWizardBeforeExpiry = value; }

        public bool EnableSoapExtension { get => enableSoapExtension; set => enableSoapExtension = value; }

        public bool LoadDllFromMemory { get { return false; } set {} }
        public bool RegistrationFreeAssembly { get { return false; } set { } }

        public bool FavorLoadDllFromMemory { get { return false; } set {} }

        public bool EnableFastPing { get => enableFastPing; set => enableFastPing = value; }

        /// <summary>
        /// Any value other than DateTime.MinValue first calls SetWebServiceUrl with an empty
        /// string, then goes to the engine. Assigning MinValue skips that call and only updates the
        /// engine.
        /// </summary>
        public DateTime SimulatedDateTime
        {
            get
            {
                return netLicenseMgr.SimulatedDateTime;
            }
            set
            {
                if (value != DateTime.MinValue) SetWebServiceUrl(string.Empty);

                netLicenseMgr.SimulatedDateTime = value;
            }
        }

        #region "Admin Methods"

        /// <summary>
        /// Delegates to CreateActivationKeyWithExpiryDateEx3 with one key, numSeats seats, zero
        /// floating seats and a multiple-activations key. Vendor and affiliate are empty, and
        /// maintenance and generic flags are false.
        /// </summary>
        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)
        {
            DisplayNagDialog();

            CreateActivationKeyWithExpiryDateEx3(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
        }

        /// <summary>
        /// Sends features as an int array, with no expiry. The result string comes back in
        /// response, which starts empty.
        /// </summary>
        public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.SetWebServiceUrl(webServiceUrl);

            // The email travels encrypted with the admin key and the instance's encoding, so
            // AdminEncryptionKey (or the communication key copied into it) must be set before this
            // call.
            string encryptedEmail = this.wsUtils.EncryptString(email, this.wsUtils.AdminEncryptionKey, encryptionEncoding);
            // In this method the REST branch runs before the try, so a WebException raised there
            // is not turned into an error response here.
            if (UseNetCoreServer(webServiceUrl))
            {
                response = QlmLicenseWebServiceExtensions.CreateActivationKey(this, this.GetWebServiceUrl(webServiceUrl), encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
                return;
            }

            try
            {
                // The SOAP proxy is built for this URL, GUID and SOAP-extension flag on each call.
                QlmService qlmService = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                // Blocks on the asynchronous SOAP call through Result and returns the server's
                // response text as given.
                response = qlmService.CreateActivationKeyAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID).Result.response;
            }
            catch (WebException we)
            {
                // Only WebException is handled here; other exceptions reach the caller.
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }
        }

       

        /// <summary>
        /// Adds an expiry date and duration to the CreateActivationKeyEx request, and handles a
        /// WebException from either the REST or the SOAP branch.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.SetWebServiceUrl(webServiceUrl);

            string encryptedEmail = this.wsUtils.EncryptString(email, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDate(this, this.GetWebServiceUrl(webServiceUrl), encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.CreateActivationKeyWithExpiryDateAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }
        }

        /// <summary>
        /// Same flow as CreateActivationKeyWithExpiryDateEx, but features are passed as a string
        /// instead of an int array.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.SetWebServiceUrl(webServiceUrl);

            string encryptedEmail = this.wsUtils.EncryptString(email, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx2(this, this.GetWebServiceUrl(webServiceUrl), encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.CreateActivationKeyWithExpiryDateEx2Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }
        }

        /// <summary>
        /// Extends CreateActivationKeyWithExpiryDateEx2 with key count, floating seats, and
        /// maintenance and generic-license flags. CreateFloatingLicenseKey also comes through here.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.SetWebServiceUrl(webServiceUrl);

            string encryptedEmail = this.wsUtils.EncryptString(email, this.wsUtils.AdminEncryptionKey, encryptionEncoding);
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx3(this, this.GetWebServiceUrl(webServiceUrl), encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.CreateActivationKeyWithExpiryDateEx3Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense).Result.response;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }
        }

        /// <summary>
        /// Adds a license model, which both branches send to the server as its integer enum value.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.SetWebServiceUrl(webServiceUrl);

            string encryptedEmail = this.wsUtils.EncryptString(email, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx4(this, this.GetWebServiceUrl(webServiceUrl), encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.CreateActivationKeyWithExpiryDateEx4Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel).Result.response;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }
        }

        /// <summary>
        /// Takes features as an int array and a comment, and uses the IssueActivationKeyEx3 server
        /// call instead of a create call. On SOAP the text is read from the results field rather
        /// than response.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.SetWebServiceUrl(webServiceUrl);

            string encryptedEmail = this.wsUtils.EncryptString(email, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The REST call sends order status -1, as the SOAP call below does.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this, this.GetWebServiceUrl(webServiceUrl), encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }
        }

        /// <summary>
        /// Same request as CreateActivationKeyWithExpiryDateEx5 plus an order status. The REST
        /// branch sends the status as its integer value, while the SOAP branch sends -1.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();
            this.SetWebServiceUrl(webServiceUrl);

            string encryptedEmail = this.wsUtils.EncryptString(email, this.wsUtils.AdminEncryptionKey, this.encryptionEncoding);
            try
            {
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this, this.GetWebServiceUrl(webServiceUrl), encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel);
                }
                else
                {
                    QlmService qlmService = CreateQlmService(webServiceUrl, this.GUID, this.enableSoapExtension);
                    response = qlmService.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;
                }
            }
            catch (WebException we)
            {
                response = ConstructErrorResponse(Resources.Res_ExceptionContactingLicenseServer, we, webServiceUrl);
            }
        }

        #endregion

        #region "Call Back Functions"

        /// <summary>
        /// Goes through the Version setter, so the same qlmVersions check and replacement apply.
        /// </summary>
        public void SetVersion(string version)
        {
            this.Version = version;
        }
        #endregion
    }
}
