using System;
using QlmLicenseLib;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace QLM.Internal
{
    /// <summary>
    /// Instances of this class cannot be shared by multiple threads at the same time.
    /// </summary>
    public partial class LicenseCheck
    {
        /// <summary>
        /// Source name passed to every LogEvent call in this class, so all entries written from
        /// here can be filtered together.
        /// </summary>
        private const string CS_EventID = "LicenseCheck";
        private const string CS_AppName = "Quick License Manager";

        /// <summary>
        /// Communication encryption key derived in Build. Every temporary QlmLicense built for
        /// portal, CAL, extension and product-property calls reuses it. If Build throws before this
        /// is set, it stays null for those calls.
        /// </summary>
        private string _cachekey;

        // Version & product information. This information must match what is defined on the server
        public const int QLM_TORBEREL_MAJOR_VERSION = 20;
        public const int QLM_TORBEREL_MINOR_VERSION = 0;
        /// <summary>
        /// SDK and affiliate versions follow the main product version, so changing
        /// QLM_TORBEREL_MAJOR_VERSION also changes the version sent for portal and CAL checks.
        /// </summary>
        const int QLM_SDK_MAJOR_VERSION = QLM_TORBEREL_MAJOR_VERSION;
        const int QLM_SDK_MINOR_VERSION = QLM_TORBEREL_MINOR_VERSION;
        const int QLM_AFFILIATES_MAJOR_VERSION = QLM_TORBEREL_MAJOR_VERSION;
        const int QLM_AFFILIATES_MINOR_VERSION = 0;

        // Web Service Urls
        const string CS_APSTRING = "https://licenseserver.example/QlmLicenseServerNetCore/api/v1/QlmApi";
        const string CS_APSTRING_CUSTOMER_SITE = "https://licenseserver.example/TelbeDexmetcore";

        /// <summary>        
        /// </summary>
        /// <param name="limitTerminalServerInstances">Used for a TerminalServer aware application. Set this value to true to ensure that the license key can only be activated once per machine given that application runs on a 
        /// terminal server without Per Device or Per User CALs.</param>
        /// <param name="storeKeys">Used for a TerminalServer installer. Stores the license keys to the ProgramData/%GUID%/%USERNAME% folder to allow other instances of the same windows account in remote desktop to use the same key.</param>
        public LicenseCheck()
        {
            // The default is to limit terminal server instances and store keys, with no periodic
            // timer.
            Build(true, true, false);
        }

        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys)
        {
            Build(limitTerminalServerInstances, storeKeys, false);
        }

        public LicenseCheck(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            Build(limitTerminalServerInstances, storeKeys, enableTimer);
        }

        /// <summary>
        /// Sets current application version
        /// </summary>
        /// <param name="val"></param>
        public void SetApplicationVersion(string val)
        {
            qlmLicense.ApplicationVersion = val;
        }

        /// <summary>
        /// Returns the version of the entry assembly, falling back to the calling and then the
        /// executing assembly. Any exception yields an empty string. Event ids 95, 100 and 105
        /// record which source was used.
        /// </summary>
        private string GetEntryAssemblyExe()
        {
            try
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    assembly = Assembly.GetCallingAssembly();
                    if (assembly == null)
                    {
                        assembly = Assembly.GetExecutingAssembly();
                        if (assembly != null)
                        {
                            QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 105, CS_EventID, $"ApplicationVersion using GetExecutingAssembly: {assembly.FullName}");
                        }
                    }
                    else
                    {
                        QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 100, CS_EventID, $"ApplicationVersion using GetCallingAssembly: {assembly.FullName}");
                    }
                }
                else
                {
                    QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 95, CS_EventID, $"ApplicationVersion using GetEntryAssembly: {assembly.FullName}");
                }
                if (assembly != null)
                {
                    AssemblyName name = assembly.GetName();
                    QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 110, CS_EventID, $"ApplicationVersion Version: {name.Version.ToString()}");
                    return name.Version.ToString();
                }
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns a unique system identifier
        /// ECombinedLicenseBinding.MotherboardProcessorID combined with the logged in username
        /// Jan 26 2022. Removed the binding to drive serial number.
        /// </summary>
        /// <returns></returns>
        public static string GetComputerID()
        {
            // The value is cached in a static field, so it is computed once per process and shared
            // by every instance.
            if (string.IsNullOrEmpty(_hwid))
            {
                var hw = new QlmHardware();                
                string loggedInUser = hw.GetLoggedInUser(out string names);

                // Remove Drive serial number from the Hardware ID.
                ECombinedLicenseBinding method = ECombinedLicenseBinding.MotherboardBiosUuid | 
                ECombinedLicenseBinding.MotherboardProcessorID | 
                ECombinedLicenseBinding.MotherboardChassisSerialNumber | 
                ECombinedLicenseBinding.MotherboardBoardSerialNumber | 
                ECombinedLicenseBinding.MotherboardCpuManufacturer | 
                ECombinedLicenseBinding.ProcessorID | 
                ECombinedLicenseBinding.ProcessorName | 
                ECombinedLicenseBinding.ProcessorManufacturer;

                // The decision log is written to the event log so the source of the identifier can
                // be traced when IDs differ between runs.
                var uniqueSystemId = hw.GetUniqueSystemIdentifierEx3(method, out string decisionLog);
                QlmLicenseLib.QlmLicense.LogEvent((int)EventLogEntryType.Information, 115, CS_EventID, $"GetUniqueSystemIdentifierEx2: Decision Log: {decisionLog}");
                // For example, system id "ABC" and user "bob" give "ABC::bob". A different Windows
                // user on the same machine therefore gets a different computer ID.
                _hwid = uniqueSystemId + "::" + loggedInUser;
                // The result is capped at 254 characters, so a long user name may be cut short.
                if (_hwid.Length > 254)
                {
                    _hwid = _hwid.Substring(0, 254);
                }
            }
            return _hwid;
        }

        /// <summary>
        /// Configures qlmLicense, then loads the stored keys. The catch swallows every failure, so
        /// an exception part-way leaves the object only partly configured and the keys not read.
        /// </summary>
        private void Build(bool limitTerminalServerInstances, bool storeKeys, bool enableTimer)
        {
            try
            {
                qlmLicense = new QlmLicense(DefineProductNs: true);

                qlmLicense.LicenseEngineLibrary = ELicenseEngineLibrary.DotNet;
                qlmLicense.BackwardCompatible = false; // For compatibility with QLM License Engine v1.xx
                qlmLicense.Version = __versionNumber;
                // The product ID, name, version and GUIDs here must match the server definition.
                // The GUID is also used for the per-user key folder below.
                qlmLicense.DefineProduct(3, CS_AppName, QLM_TORBEREL_MAJOR_VERSION, QLM_TORBEREL_MINOR_VERSION, "{6D1BA381-4CBC-44e5-838E-320FAC431893}", "{75145cba-3297-493b-9166-a4f207d087bb}");

                var hw = new QlmHardware();
                string loggedInUser = hw.GetLoggedInUser(out string names);
                // This reuses the static cache, so it only computes the hardware ID on the first
                // construction in a process.
                _hwid = GetComputerID();

                // RSA Public Key
                qlmLicense.PublicKey = "Ai65axEQMh3aHQ==";
                qlmLicense.PreviousPublicKeys = "Y4lPBvg9/AeGHg==";

                // Behavior
                qlmLicense.FavorMachineLevelLicenseKey = false;
                qlmLicense.LimitTerminalServerInstances = limitTerminalServerInstances;
                qlmLicense.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.EFileCommonData;

                // %guid% and %UserName% are placeholders. Keys end up in a per-product, per-user
                // folder under common application data.
                qlmLicense.StoreKeysCommonDataFolder = @"%guid%\%UserName%"; 
                qlmLicense.StoreKeysCommonDataFilename = "%guid%"; 
                qlmLicense.EncryptionAlgorithm = QlmEncryptionAlgorigthm.Aes;

                // For storing and retrieving the license keys from the Registry, access must be given to the user and network service accounts. This is not a security issue but rather a license key management one.
                _cachekey = IsLangResource.SetResource("6CmIQe7n4B3EdP79aiJlNMDdHg1wShKMBM8Kc+syelPyRHZV01NIr/FDTEqdO2LAGoqI/Sg3jJZC/xHKgK0sgNPtwEef06YwG4YH/rbxfRE=", LocaleEncodingProvider.ToPlainString(LocaleEncodingProvider.GetLocaleResource()), System.Text.Encoding.Unicode);

                qlmLicense.EnableDRSite = true;
                string redirectMsg;
                qlmLicense.RedirectorUrl = GetRedirectorUrl(@"https://licenseserver.example/products/qlm/qlmredirect.xml", out redirectMsg);

                // SDK Communication Properties
                qlmLicense.CommunicationEncryptionKey = _cachekey;

                // Unicode Support
                qlmLicense.EnableMultibyte = true; // Required for Unicode Support
                qlmLicense.TryDecryptKeysFirst = true;

                // The timer using a 24-hr period. 
                if (enableTimer)
                {
                    // The first tick fires after 60000 ms (one minute), and then once every
                    // TimerPeriod.
                    _timer = new System.Threading.Timer(QlmTimerEvent, this, 60000, TimerPeriod);
                }
                else
                {
                    // When our own timer is off, the library's internal timer is disabled as well,
                    // so no periodic work runs.
                    qlmLicense.QlmTimerFrequency = -1;  // Disables the QLM Timer 
                }

                // Server-Side Validation
                qlmLicense.ValidateOnServer = true;
                // The value is in hours: 720 / 24 = 30 days.
                qlmLicense.MaxServerSideValidationFrequency = 720; // Validate with server every 720 hours = 30 days
                qlmLicense.PublishAnalytics = false; // This is now used for the total analytics

                // -1 turns the offline limit off. The trial setting below uses 0.
                qlmLicense.MaxDaysOffline = -1; // Default for LicenseKey management = -1 (Off), which is disabled, -2 is unlimited which allows for x hours after expiry offline for EXPIRY_DATE_PLUS_X_HOURS licences
                qlmLicense.MaxDaysOfflineDuringTrial = 0;
                qlmLicense.OfflinePeriodExceededAction = EOfflinePeriodExceededAction.ExitApp;

                // License File Settings
                // Public Key with Modulus & Exponent is extracted from the QLM Cloud using the Export Public Key option
                qlmLicense.RsaPublicKey = "<RSAKeyValue><Modulus>wqPRn0HUfzsivKG31V1qwlF91SX59W8awTW4JiIdRZqnJiRJM1s6z3OfsTqljSdxp5vG7VMuQolDZ+7ZGHPQFepWpuEeJCDI03xWTjjQzIQJ84kDRcLSg1dguR5EAHMm5GB4/UjCyTQylCyImq1Jhf8cUhAymuUrwSDENp0DyuX/Vk91sAEKojDq+tzBNsShafLy1Fyqegc+QouDFDAWf97vM6TRNRUev0noUNXbRppElnqmeXf2czP+b3XpbBoKI8Bkqr+sBI6tAzlmJ9NGb2EFpEozM2zsWDzKLtoC6CoXvcaQ12OwGBEd759Myk352pFK8k80lTMbtNbMyCYcvrYLpu0HXTVTXThvYH0/1MNxmEKcZZzU50/XPJRaDskGpQ/yckgGs4GuUeDmYfbku5tPuf2UYtA8BJ5Zli7DPTQ5YRE1t9WyizHgyuC4SOT7SV1FPq110MhKmwXZ30uBJnv06JqcWlFqZKB7hgJ+EVzjrBLQ/GW8VoqQRzG4YZgc5LWe1+2wXRMsG+DukbnM998aZbH1flNoUqQdEuY4mCA7R56wxD61C1A+JlZ1r59+mcKfTh9wDZ39aaiv57pBTjgJy1kc1peeRjNWTU40zEFFeD9LnPc7983xpMK+fYzObzzvc94Ntfh37y55GvPNdLo48rJ2wu8YeX/2TNx6wfU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

                // Temporary hack to fix the 8.5 issue
                qlmLicense.PreviousRsaPublicKeys = @"<RSAKeyValue><Modulus>2wxk1KFxH3MR0+PAIpbn+sub2tdoAdXaG5HKg/Klr22U1UajjzRWBX7TRSTYAJ6qSjZs7mSgFGtOxA85osktzSv27Z4J8/0FRw5JtWHKHfOn0UelaB5hGPzbUabxTA5V4kn6T3OmaR281ggU1bDtYmjhhKlrat3FrCSqWkj1QgU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

                // The application version comes from the assembly, and SetApplicationVersion can
                // replace it later.
                qlmLicense.ApplicationVersion = GetEntryAssemblyExe();

                // This downloads the license file using extended license requests
                qlmLicense.DownloadLicenseFile = true;

                // License File Path
                qlmLicense.LicenseFilePath = @"%appdata%\Soraco\Quick License Manager\QlmLicenseFile.xml";
                qlmLicense.DefaultWebServiceUrl = CS_APSTRING;

                // This decides whether a successful ValidateLicense writes the keys back to
                // storage.
                _isLicenseKeyAvail = storeKeys;

                // Retrieve the ActivationKey and ComputerKey from the visible registry or local settings or from encrypted HKLM key
                ReadKeys(ref activationKey, ref computerKey);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Reads the stored keys. When the common-data file holds nothing, it falls back to the
        /// registry and moves any keys found there into the file. The store location is always
        /// restored in finally, even after an exception.
        /// </summary>
        private void ReadKeys(ref string storedActivationKey, ref string storedComputerKey)
        {
            QlmLicenseLib.EStoreKeysTo prevSetting = qlmLicense.StoreKeysLocation;
            try
            {
                qlmLicense.ReadKeys(ref storedActivationKey, ref storedComputerKey);
                if (string.IsNullOrEmpty(storedActivationKey) && string.IsNullOrEmpty(storedComputerKey))
                {
                    if (qlmLicense.StoreKeysLocation == QlmLicenseLib.EStoreKeysTo.EFileCommonData)
                    {
                        qlmLicense.StoreKeysLocation = QlmLicenseLib.EStoreKeysTo.ERegistry;
                        qlmLicense.ReadKeys(ref storedActivationKey, ref storedComputerKey);
                        if (!string.IsNullOrEmpty(storedActivationKey) || !string.IsNullOrEmpty(storedComputerKey))
                        {
                            string rtrnMsg;
                            // The registry and temp copies are deleted before the keys are stored
                            // in the file. Later reads then find only one copy.
                            qlmLicense.DeleteKeysEx(true, true, false, false, out rtrnMsg);
                            // The location must be switched back before StoreKeys, otherwise the
                            // keys would be written to the registry again.
                            qlmLicense.StoreKeysLocation = prevSetting;
                            qlmLicense.StoreKeys(storedActivationKey, storedComputerKey);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read failure is only logged. The ref values keep whatever was read before the
                // exception.
                QlmLicenseLib.QlmLicense.LogEvent(0x01, 80, CS_EventID, $"Error reading keys. Error: {ex.Message}");
            }
            finally
            {
                qlmLicense.StoreKeysLocation = prevSetting;
            }
        }

        /// <summary>
        /// Sets Proxy Server Data
        /// </summary>
        /// <param name="proxyData"></param>
        /// <param name="encKey"></param>
        public void SetupProxyServer(QlmLicenseLib.QlmProxyData proxyData, string encKey)
        {
            // If using credentials to access proxy server
            if (proxyData != null && proxyData.UseProxy && proxyData.ProxyUser != null && proxyData.ProxyUser.Length > 0)
            {
                qlmLicense.ProxyUser = proxyData.ProxyUser;
                qlmLicense.ProxyDomain = proxyData.ProxyDomain;
                // The stored proxy password is decoded with encKey before it is handed to the
                // library.
                qlmLicense.ProxyPassword = IsLangResource.SetResource(proxyData.ProxyPwd, encKey, System.Text.Encoding.Unicode);
            }
            if (proxyData != null && proxyData.UseProxyHost)
            {
                if (!string.IsNullOrEmpty(proxyData.ProxyHost))
                {
                    qlmLicense.ProxyHost = proxyData.ProxyHost;
                    int outVal = -1;
                    // A non-numeric port leaves the previous ProxyPort unchanged.
                    if (int.TryParse(proxyData.ProxyPort, out outVal))
                    {
                        qlmLicense.ProxyPort = outVal;
                    }
                }
            }
        }
    }
}
