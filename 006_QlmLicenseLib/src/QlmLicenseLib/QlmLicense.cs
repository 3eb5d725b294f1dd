using System;
#nullable enable
using System.Net;

namespace QlmLicenseLib
{

    /// <summary>
    /// QlmLicense object
    /// </summary>
    /// <remarks></remarks>
#pragma warning disable CA1416
    public partial class QlmLicense : IQlmLicense, IDisposable
#pragma warning restore CA1416
    {
        /// <summary>
        /// Return the entitlements/features keys as a string
        /// </summary>
        /// <returns>Features as a string</returns>
        /// <remarks></remarks>
        [System.Security.SecuritySafeCritical]
        public string GetFeaturesAsString()
        {
            string features = string.Empty;
            // Only feature sets 0 to 3 are read. Sets beyond index 3 never appear in the returned
            // string.
            var maxNumFeatures = 4;

            if (IsLicenseCheckEnabled)
            {
                for (int i = 0; i < maxNumFeatures; i++)
                {
                    // Each set index is read separately from the engine.
                    var val = netLicenseMgr.GetFeatures(i);
                    // Sets with a value of zero are skipped, so a license with no features yields
                    // an empty string, the same as when checking is disabled.
                    if (val > 0)
                    {
                        // Each non-empty set is appended in index order. The set index and its
                        // value are passed to BuildFeatureString as decimal strings.
                        features += BuildFeatureString(i.ToString(), val.ToString());
                    }
                }

                // When license checking is enabled, the string built above is returned even if no
                // feature set was appended.
                return features;
            }

            return string.Empty;
        }

        /// <summary>
        /// Retrieve the Product or entitlement value from the license.  It's not normally used.
        /// Use License.Entitlement instead.
        /// </summary>
        /// <value>product identifier in license</value>
        /// <remarks></remarks>
        public int ProductID { [System.Security.SecuritySafeCritical]
            get
            {
                var productIDRet = netLicenseMgr.ProductID;
                return productIDRet;
            } }

        /// <summary>
        /// Retrieve the major version of the license.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public int MajorVersion { [System.Security.SecuritySafeCritical]
            get
            {
                var majorVersionRet = netLicenseMgr.MajorVersion;
                return majorVersionRet;
            } }

        /// <summary>
        /// Retrieve the minor version of the license.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public int MinorVersion { [System.Security.SecuritySafeCritical]
            get
            {
                var minorVersionRet = netLicenseMgr.MinorVersion;
                return minorVersionRet;
            } }

        /// <summary>
        /// Determine if a specific feature in the license is enabled.
        /// </summary>
        /// <param name="featureID">The feature number to check for.</param>
        /// <returns>True if the feature specified is active in the license.</returns>
        /// <remarks></remarks>
        [System.Security.SecuritySafeCritical]
        public bool IsFeatureEnabled(int featureID)
        {
            // Checks feature set 0 only. Use IsFeatureEnabledEx for the other sets.
            var isFeatureEnabledRet = netLicenseMgr.IsFeatureEnabled(0, featureID);
            return isFeatureEnabledRet;
        }

        /// <summary>
        /// Determine if a specific feature in the license is enabled.
        /// </summary>
        /// <param name="featureSet">The feature Set number to check for</param>
        /// <param name="featureID">The feature number to check for.</param>
        /// <returns>True if the feature specified is active in the license.</returns>
        /// <remarks></remarks>
        [System.Security.SecuritySafeCritical]
        public bool IsFeatureEnabledEx(int featureSet, int featureID)
        {
            var isFeatureEnabledRet = netLicenseMgr.IsFeatureEnabled(featureSet, featureID);
            return isFeatureEnabledRet;
        }


        /// <summary>
        /// Return the number of days until the license expires.
        /// </summary>
        /// <value>Number of days left</value>
        /// <remarks></remarks>
        public int DaysLeft { [System.Security.SecuritySafeCritical]
            get
            {
                var daysLeftRet = netLicenseMgr.DaysLeft;
                return daysLeftRet;
            } }

        public bool ExpiryDateRoundHoursUp { [System.Security.SecuritySafeCritical]
            get
            {
                try
                {
                    // Returns the engine value only when license checking is enabled. When
                    // checking is disabled, or the engine read throws, the getter reports true.
                    if (IsLicenseCheckEnabled) return netLicenseMgr.ExpiryDateRoundHoursUp;
                }
                catch 
                { 
                    
                }

                return true;
            }
            set
            {
                // When license checking is disabled the assignment is dropped silently, and the
                // getter will keep returning true.
                if (IsLicenseCheckEnabled)  netLicenseMgr.ExpiryDateRoundHoursUp = value;
            } }

        /// <summary>
        /// Retrieve the expiry date for the license.
        /// </summary>
        /// <value>Expiration Date DateTime</value>
        /// <remarks></remarks>
        public DateTime ExpiryDate { [System.Security.SecuritySafeCritical]
            get
            {
                var expirationDate = netLicenseMgr.ExpiryDate;
                return expirationDate;
            } }

        /// <summary>
        /// Retrieve the installation date of the license.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public DateTime InstallationDate { [System.Security.SecuritySafeCritical]
            get
            {
                var installationDateRet = netLicenseMgr.InstallationDate;
                return installationDateRet;
            } }

        /// <summary>
        /// Set the filename of the log file.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public string LogFile { [System.Security.SecuritySafeCritical]
            set
            {
                // Environment variables are expanded only for the engine's own log path. The
                // derived library log path below is built from the unexpanded value, so
                // "%TEMP%\x.log" keeps "%TEMP%" in it.
                netLicenseMgr.LogFile = Environment.ExpandEnvironmentVariables(value);
                // The name says "has", but the value is true when no static log file is set yet.
                // Only the first instance to set LogFile derives the shared library log path;
                // later instances leave it unchanged.
                var hasStaticLogFile_Field = string.IsNullOrEmpty(QlmLicense.QlmLogFile);
                if (hasStaticLogFile_Field) // the static log-file doesn't exist. A new log-file will be created.
                {
                    var logFileExtension = System.IO.Path.GetExtension(value);
                    // GetDirectoryName returns an empty string for a bare file name, so "app.log"
                    // yields "app.qlmlicenselib.log" relative to the current directory. A root
                    // path makes it return null.
                    var logfile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(value),
                           System.IO.Path.GetFileNameWithoutExtension(value));
                    // Derived example: "C:\logs\app.txt" becomes "C:\logs\app.qlmlicenselib.txt".
                    // A value with no extension gives "name.qlmlicenselib".
                    QlmLicense.QlmLogFile = logfile + ".qlmlicenselib" + logFileExtension;
                }
            }
        }

        /// <summary>
        /// Logs all internal operations of this Lib component to a text-file for debugging purpose.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public static string QlmLogFile
        {
            get
            {
                try
                {
                    // Returns the static field directly. The catch falls back to an empty string.
                    return qlmLogFile;
                }
                catch
                {
                    return string.Empty;
                }
            }
            set
            {
                qlmLogFile = value;
                // The static field and the logger's file are assigned together so that they stay
                // in step. Set the path through this property rather than through the field.
                VelsaTo.QlmLogEvent.QlmLogFile = value;
            } }

        /// <summary>
        /// Specify a separate Engine Version
        /// </summary>
        /// <remarks></remarks>
        public void SetVersion(string version)
        {
            // Routes through the Version property, so the same support check and fallback apply.
            this.Version = version;
        }

        /// <summary>
        /// Specifies the QLM Engine version. It should be only used when you have 
        /// built Licensed software with multiple QLM Engine version in order to 
        /// correctly validate the license and initialize the license parameters.
        /// It is recommended to use SetVersion() instead.
        /// </summary>
        /// <value>Engine Version</value>
        /// <remarks></remarks>
        public string Version { [System.Security.SecuritySafeCritical]
            get
            {
                var versionRet = netLicenseMgr.Version;
                return versionRet;
            } [System.Security.SecuritySafeCritical]
            set
            {
                if (IsVersionSupported(value))
                {
                    engineVersion = value;
                }
                else
                {
                    // An unsupported version is replaced by the built-in engine version, not
                    // rejected. The engine therefore always receives either a listed version or
                    // the default.
                    engineVersion = QLM_ENGINE_VERSION;
                }
                // The engine manager is updated on every set, even when the value fell back to the
                // default. Reading Version afterwards can return something other than what was
                // assigned.
                netLicenseMgr.Version = engineVersion;
            } }

        private bool IsVersionSupported(string version)
        {
            // A null or empty version counts as supported. The Version setter then stores it as
            // given rather than falling back to QLM_ENGINE_VERSION.
            if (string.IsNullOrEmpty(version)) return true;

            // A non-empty string that is not in dotted numeric form (for example "abc" or "5")
            // makes the Version constructor throw. The Version setter does not catch that
            // exception.
            Version ver = new Version(version);
            foreach (var ver2in in qlmVersions)
            {
                var ver2 = new Version(ver2in);
                // Version equality compares every component that is present, so "5.0" and "5.0.0"
                // are not equal. A listed version only matches when it is written with the same
                // number of parts.
                if (ver == ver2)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the license type for the current license.  Check for ELicenseType.enumInvalidLicense 
        /// for invalid licenses, which may be expired or improperly signed.
        /// </summary>
        /// <value>License Type: Flexible, Subscription, Perpetual, Trial, Invalid</value>
        /// <remarks></remarks>
        public ELicenseType LicenseType { [System.Security.SecuritySafeCritical]
            get
            {
                var lVal = netLicenseMgr.LicenseType;
                // The engine's integer is cast straight to the enum. A value with no matching
                // member passes through unchanged instead of failing.
                ELicenseType licenseTypeRet = (ELicenseType)lVal;
                return licenseTypeRet;
            } }

        /// <summary>
        /// Returns the number of licenses/seats that the current license allows.
        /// </summary>
        /// <value>Number of seats specified in the license.</value>
        /// <remarks></remarks>
        public int NumberOfLicenses { [System.Security.SecuritySafeCritical]
            get
            {
                var numSeats = netLicenseMgr.NumberOfLicenses;
                return numSeats;
            } }


        /// <summary>
        /// Username for proxy server login
        /// </summary>
        /// <remarks></remarks>
        public string ProxyUser { get
            { var tmpStr = wsUtils.ProxyUser; return tmpStr; }
            set { wsUtils.ProxyUser = value; } }

        /// <summary>
        /// Password for proxy server login
        /// </summary>
        /// <remarks></remarks>
        public string ProxyPassword { get
            { var tmpStr = wsUtils.ProxyPassword; return tmpStr; }
            set { wsUtils.ProxyPassword = value; } }

        /// <summary>
        /// Domain (Optional) to use for proxy login
        /// </summary>
        /// <remarks></remarks>
        public string ProxyDomain { get
            { var tmpStr = wsUtils.ProxyDomain; return tmpStr; }
            set { wsUtils.ProxyDomain = value; } }

        /// <summary>
        /// Proxy server host address if default proxy is not used.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public string ProxyHost {  get
            { var tmpStr = wsUtils.ProxyHost; return tmpStr; }
            set { wsUtils.ProxyHost = value; } }

        /// <summary>
        /// Proxy server port if default proxy is not used.
        /// </summary>
        /// <remarks></remarks>
        public int ProxyPort { get
            { var tmpInt = wsUtils.ProxyPort; return tmpInt; } 
            set { wsUtils.ProxyPort = value; } }

        /// <summary>
        /// Whether or not to use a proxy server for licensing communications.
        /// </summary>
        /// <remarks></remarks>
        public bool UseProxyServer { get
            { var boolVal = wsUtils.UseProxy; return boolVal; } 
            set { wsUtils.UseProxy = value; } }

        /// <summary>
        /// Whether or not to use a proxy host for licensing communications.
        /// </summary>
        /// <remarks></remarks>
        public bool UseProxyHost { get
            { var  boolVal = wsUtils.UseProxyHost; return boolVal; } 
            set { wsUtils.UseProxyHost = value; } }

        /// <summary>
        /// Whether or not to enable url redirection for web services.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool EnableRedirectUrl { get
            { var  boolVal = wsUtils.enableRedirectUrl; return boolVal; } 
            set { wsUtils.enableRedirectUrl = value; } }

        /// <summary>
        /// Whether or not to enable disaster-recovery Web Service site.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool EnableDRSite { get
            { var  boolVal = wsUtils.EnableDRSite; return boolVal; } 
            set { wsUtils.EnableDRSite = value; } }

        /// <summary>
        /// Specify the url to use for redirecting licensing web services.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public string RedirectorUrl { get
            { var  strVal = wsUtils.RedirectorUrl; return strVal; } 
            set { wsUtils.RedirectorUrl = value; } }

        /// <summary>
        /// Encryption key to use for sending data to QLM web service
        /// </summary>
        /// <remarks></remarks>
        public string CommunicationEncryptionKey { get
            { var  str = wsUtils.CommunicationEncryptionKey; return str; } 
            // Setting the communication key also seeds the admin key, but only while the admin key
            // is empty. A key set earlier through AdminEncryptionKey is never overwritten. Set
            // AdminEncryptionKey after this property if the two keys must differ.
            set { wsUtils.CommunicationEncryptionKey = value; { var withBlock = wsUtils; if (string.IsNullOrEmpty(withBlock.AdminEncryptionKey)) { withBlock.AdminEncryptionKey = withBlock.CommunicationEncryptionKey; } } } }

        /// <summary>
        /// Encryption key to use for communicating administrative actions to QLM
        /// web service.
        /// </summary>
        /// <remarks></remarks>
        public string AdminEncryptionKey { get
            { var str = wsUtils.AdminEncryptionKey; return str; }
            set { wsUtils.AdminEncryptionKey = value; } }

        /// <summary>
        /// Password to connect to the Floating Server Database.
        /// </summary>
        /// <remarks></remarks>
        public string FloatingDbPassword { get
            { var str = wsUtils.FloatingDbPassword; return str; }
            set { wsUtils.FloatingDbPassword = value; } }


        /// <summary>
        /// Default web service url.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public string DefaultWebServiceUrl { get
            { var  str = defaultWebServiceUrl; return str; }
            set { defaultWebServiceUrl = value; } }

        /// <summary>
        /// Product GUID.
        /// </summary>
        /// <value>Product GUID</value>
        /// <remarks></remarks>
        public string GUID { get
            { var  guidStr = guid; return guidStr; } 
            set { guid = value; } }

        /// <summary>
        /// The EncryptionKey is used to encrypt license data.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public string EncryptionKey { get
            { var str = encryptionKey; return str; } 
            set { encryptionKey = value; } }

        /// <summary>
        /// Not supported; always returns false.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool VerifyTrust { get
            {
                // Fixed value. The setter discards its input.
                bool boolRet = false;
                return boolRet;
            }
            set
            {
            }
        }


        /// <summary>
        /// Limit user from running more than one instance on a Microsoft Terminal Server Server or Citrix Presentation Server. 
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool LimitTerminalServerInstances { get
            { 
                var boolValue = limitTerminalServerInstances; 
                return boolValue; 
            }
            set
            {
                limitTerminalServerInstances = value;
            } }

        /// <summary>
        /// Favor the machine level license key if both a user level and machine level license key are found.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool FavorMachineLevelLicenseKey { get
            { var boolValue = favorMachineLevelLicenseKey; return boolValue; }
            set { favorMachineLevelLicenseKey = value; } }

        /// <summary>
        /// Read keys created by a previous product version.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool ReadPreviousVersionKeys { get
            { var boolValue = readPreviousVersionKeys; return boolValue; }
            set { readPreviousVersionKeys = value; } }


        /// <summary>
        /// Read the license path from the registry.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public bool ReadIsLicensePathFromRegistry { get
            { var boolValue = readIsLicensePathFromRegistry; return boolValue; }
            set { readIsLicensePathFromRegistry = value; } }

        /// <summary>
        /// Control where keys are stored/read from. 
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public EStoreKeysTo StoreKeysLocation { get
            { var eStoreKeysRet = storeKeysTo; return eStoreKeysRet; } 
            set { storeKeysTo = value; } }

        /// <summary>
        /// Control how keys will be stored. 
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public EStoreKeysOptions StoreKeysOptions { get
            { var eStoreKeysOptionRet = storeKeysOption; return eStoreKeysOptionRet; }
            set { storeKeysOption = value; } }

        /// <summary>
        /// Enable additional messages for debugging purpose.
        /// </summary>
        public bool DebugMode { get
            { var boolValue = debugMode; return boolValue; }
            set { debugMode = value; } }


        /// <summary>
        /// Helper used to communicate with the QLM web service.
        /// </summary>
        internal QlmWebServiceUtils WebServiceUtils { get
            { var tempWsUtils = wsUtils; return tempWsUtils; } set { wsUtils = value; } }

        /// <summary>
        /// Also write registry entries to the 32-bit registry on a 64-bit OS.
        /// </summary>
        public bool Write32bitRegistryEntries { get
            { var boolValue = write32bitRegistryEntries; return boolValue; }
            set { write32bitRegistryEntries = value; } }


        /// <summary>
        /// Format string used to write and read ping timestamps.
        /// </summary>
        public string PingDateFormat { get
            { var  boolValue = pingDateFormat; return boolValue; }
            set { pingDateFormat = value; } }


        /// <summary>
        /// Override default registry location where QLM keys are being stored. 
        /// </summary>
        public string OverrideKeyStoreRegistry { get
            { var  boolValue = overrideKeyStoreRegistry; return boolValue; }
            set { overrideKeyStoreRegistry = value; } }



        /// <summary>
        /// Determine what kind of encryption algorithm is to be used
        /// </summary>
        public QlmEncryptionAlgorigthm EncryptionAlgorithm { get
            { var algorithm = encryptionAlgorithm; return algorithm; }
            set { encryptionAlgorithm = value; } }


        /// <summary>
        /// Number of days before license expiration to display the License Wizard again. Default is 0.
        /// </summary>
        public int ExeWrapperShowWizardBeforeExpiry { get
            { var expDays = exeWrapperShowWizardBeforeExpiry; return expDays; }
            set { exeWrapperShowWizardBeforeExpiry = value; } }


        /// <summary>
        /// Enable the SOAP extension for web service calls.
        /// </summary>
        public bool EnableSoapExtension { get
            { var  boolValue = enableSoapExtension; return boolValue; }
            set { enableSoapExtension = value; } }

        /// <summary>
        /// Not supported; always returns false.
        /// </summary>
        public bool LoadDllFromMemory { get
            {
                // Fixed value. The setter discards its input.
                bool boolRet = false;
                return boolRet;
            }
            set
            {
            }
        }

        /// <summary>
        /// Not supported; always returns false.
        /// </summary>
        public bool RegistrationFreeAssembly { get
            {
                // Fixed value. The setter discards its input.
                bool boolRet = false;
                return boolRet;
            }
            set
            {
            }
        }

        /// <summary>
        /// Not supported; always returns false.
        /// </summary>
        /// <remarks></remarks>
        public bool FavorLoadDllFromMemory { get
            {
                // Fixed value. The setter discards its input.
                bool boolRet = false;
                return boolRet;
            }
            set
            {
            }
        }

        /// <summary>
        /// Enable fast ping.
        /// </summary>
        public bool EnableFastPing { get
            { var  boolValue = enableFastPing; return boolValue; }
            set { enableFastPing = value; } }


        /// <summary>
        /// Force QLM to user a datetime different from the system date.  Should not be used directly.
        /// </summary>
        /// <value></value>
        /// <remarks></remarks>
        public DateTime SimulatedDateTime { get
            { var tempDate = netLicenseMgr.SimulatedDateTime; return tempDate; }
            // Any real simulated date first goes through CheckLicenseFromDebugger. Only
            // DateTime.MinValue, which clears the simulation, skips that call.
            set { if (value != DateTime.MinValue) { CheckLicenseFromDebugger(string.Empty); } netLicenseMgr.SimulatedDateTime = value; } }

        /// <summary>
        /// Generates a floating license key.
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="results">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, string userData1, DateTime expiryDate, int expiryDuration, out string results)
        {
            DisplayNagDialog();

            // This path checks the enterprise license, unlike the other key creators, which call
            // CheckLicenseFromDebugger.
            CheckEnterpriseLicenseFromDebugger(webServiceUrl);

            // Forwards to Ex3 as a single key using the given seats as standard seats and 0
            // floating seats, with multiple activations on and maintenance and generic off. Vendor
            // and affiliate are empty.
            CreateActivationKeyWithExpiryDateEx3(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, string.Empty, expiryDate, expiryDuration, false, false, out results);
        }


        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            // The out value is cleared first, so an exception thrown later leaves the caller with
            // an empty string rather than an unassigned value.
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            // The e-mail is encrypted with the admin key, not the communication key, before either
            // transport sees it. Both keys must match what the server expects.
            var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

            var isRestApi=  UseNetCoreServer(webServiceUrl);
            if (isRestApi)
            {
                // On the REST path there is no local catch. Errors from this call are not turned
                // into an error response by this method.
                response = QlmLicenseWebServiceExtensions.CreateActivationKey(this, GetWebServiceUrl( webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID);
            
            }
            else
            {
                try
                {
                    // The SOAP client is built per call from the URL, the product GUID and the
                    // SOAP extension flag.
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The call blocks on the asynchronous proxy through Result. The reply text is
                    // returned in response as-is, whether it holds a key or an error produced by
                    // the server.
                    response = service.CreateActivationKeyAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID).Result.response;
                }
                catch (WebException objException)
                {
                    // Only WebException is converted into an error response string. Other
                    // exception types propagate to the caller.
                    response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
                }
            }
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time. 
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            // Cleared first so that the out parameter is always assigned before anything else can
            // throw.
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            // Unlike CreateActivationKeyEx, the encryption step and the REST call sit inside the
            // try. A WebException from either transport becomes an error response.
            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDate(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);

                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyWithExpiryDateAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
                }
            }
            catch (WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Not using features to avoid ambiguity with default overload with (int,int) parameters, creating issues for Automation Clients
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            // Takes the features as a string instead of an int array. The server decodes them;
            // nothing here parses them.
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // The REST and SOAP branches must pass the same arguments in the same order.
                    // The server maps them by position.
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx2(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);

                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyWithExpiryDateEx2Async(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration).Result.response;
                }
            }
            catch (WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Extended version of function with embedded maintenance flag
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
        {
            // This is the entry point that CreateFloatingLicenseKey reuses. Any change to its
            // parameter order affects that caller.
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);

                if (isRestApi)
                {
                    // numKeysToCreate, numSeats and numFloatingSeats are sent unvalidated. Zero or
                    // negative counts are left for the server to handle.
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx3(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyWithExpiryDateEx3Async(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense).Result.response;
                }
            }
            catch (WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Extended version of function with embedded maintenance flag
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // The license model is sent as its underlying integer, so the enum values must
                    // match the server's numbering.
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx4(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyWithExpiryDateEx4Async(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel).Result.response;
                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }
        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Extended version of function with embedded maintenance flag
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // This maps onto IssueActivationKeyEx3 with an empty order ID. The vendor
                    // argument is not forwarded on either path.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The IssueActivationKey replies carry their text in results rather than
                    // response.
                    response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;

                }
            }
            catch (WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Extended version of function with embedded maintenance flag
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // Same call as Ex5, but the given order status is sent instead of a fixed
                    // value.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    // The order status is sent as its enum integer, so the EOrderStatus values
                    // must match the server's numbering.
                    response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel).Result.results;

                }
            }
            catch (WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }


        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Extended version of function with embedded maintenance flag
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, out string response)
        {
            // Ex7 is Ex8 with an empty order ID. Keep the two parameter lists aligned when either
            // one changes.
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, licenseModel, comment, orderStatus, productProperties, string.Empty, out response);
        }

        public bool UseNetCoreServer(string webServiceUrl)
        {
            // The test runs on the resolved URL, not the raw argument, so an empty or partial
            // webServiceUrl is classified by whatever GetWebServiceUrl turns it into.
            var url = GetWebServiceUrl(webServiceUrl);
            // A URL is routed to the REST server when the path of the resolved URL contains
            // "/api". For example, ".../qlmservice/api" goes to REST, while ".../qlmservice.asmx"
            // goes to SOAP, also on a host named "api.<domain>".
            var result = Uri.TryCreate(url, UriKind.Absolute, out Uri uri) ? uri.AbsolutePath.Contains("/api") : url.Contains("/api");
            return result;
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Extended version of function with embedded maintenance flag
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // Ex8 is the first variant to forward productProperties and a caller-supplied
                    // order ID. Vendor is still not sent.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx4(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.IssueActivationKeyEx4Async(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;


                }
            }
            catch (WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  Extended version of function with a maintenance plan expiry date
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // Ex9 sends a maintenance plan expiry date in the slot where the earlier
                    // variants send a boolean maintenance flag.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx5(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.IssueActivationKeyEx5Async(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey, qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;

                }
            }
            catch (Exception failure) when (AsWebException(failure) is WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }

        /// <summary>
        /// Generates a seat key for various web-based applications.  Each key will only be activated one time.  
        /// Enables neater interface to external calling functions
        /// </summary>
        /// <param name="email">User's e-mail address, username, or other identifier for them.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // The REST path sends the caller's arguments object as given.
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyFromArgs(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, arguments);
                }
                else
                {
                    // SOAP needs the arguments converted to the proxy's own type, so the
                    // conversion happens only on this branch.
                    var qlmArguments = ConvertQlmArguments(arguments);
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateActivationKeyFromArgsAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, qlmArguments).Result.response;
                }
            }
            catch (WebException objException)
            {
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }


        /// <summary>
        /// Generates a seat key for any web-based application.
        /// </summary>
        /// <param name="email">User's e-mail address.</param>
        /// <param name="response">Error Text on fail, or the generated activation key.</param>
        /// <remarks></remarks>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration, string orderID, int orderStatus, out string response)
        {
            // Follows the same sequence as the key creators: clear the out value, show the nag
            // dialog, run the debugger check, then encrypt the e-mail.
            response = string.Empty;
            DisplayNagDialog();

            CheckLicenseFromDebugger(webServiceUrl);

            try
            {
                var encryptedEmail = wsUtils.BuildEncryptedArgs(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                var isRestApi = UseNetCoreServer(webServiceUrl);
                if (isRestApi)
                {
                    // orderStatus is a raw integer here, not EOrderStatus, and it is passed to the
                    // server without checking.
                    response = QlmLicenseWebServiceExtensions.CreateOrder(this, GetWebServiceUrl(webServiceUrl), encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
                }
                else
                {
                    var service = CreateConfiguredService(webServiceUrl, GUID, enableSoapExtension);
                    response = service.CreateOrderAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, ProductID, MajorVersion, MinorVersion, features, numSeats, useMultipleActivationsKey, qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus).Result.response;
                }
            }
            catch (WebException objException)
            {
                // Only WebException is mapped to an error string. Other failures reach the caller.
                response = ConstructErrorResponse(Resources.ag, objException, webServiceUrl);
            }
        }
    }
}
