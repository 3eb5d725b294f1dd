using System;
using System.Security;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;


namespace QlmLicenseLib
{
    public partial class QlmLicense : IQlmLicense, IDisposable
    {
        #region IQlmLicense declaration and public fields

        /// <summary>
        /// Sets go through IsSupportedVersion. Unsupported versions are replaced with
        /// QLM_ENGINE_VERSION before reaching netLicenseMgr.
        /// </summary>
        public string Version 
        {
            [SecuritySafeCriticalAttribute]
            get
            { 
                // Reads netLicenseMgr directly, not engineVersion, so changes made on
                // netLicenseMgr elsewhere show up here.
                return netLicenseMgr.Version;
            }
            [SecuritySafeCriticalAttribute]
            set 
            {
                if (IsSupportedVersion(value))
                {
                    engineVersion = value;
                }
                else
                {
                    //QLM Engine Version is not supported by SDK so reset it to the one compatible with SDK
                    engineVersion = QLM_ENGINE_VERSION;
                }
                // The getter reads back netLicenseMgr.Version, so the value observed after a set
                // is whatever that object keeps. Here that is engineVersion after any fallback.
                netLicenseMgr.Version = engineVersion;
            }
        }

        /// <summary>
        /// Only an exact match against an entry in qlmVersions, or an empty value, is accepted.
        /// </summary>
        private bool IsSupportedVersion(string version)
        {
            // A null or empty version counts as supported, so the setter stores it as given
            // instead of falling back to QLM_ENGINE_VERSION.
            if (string.IsNullOrEmpty(version)) return true;

            // A malformed version string throws from the Version constructor, so the Version
            // setter throws too and leaves engineVersion unchanged.
            Version v = new Version(version);

            foreach (string sVersion in qlmVersions)
            {
                Version version2 = new Version(sVersion);
                // Version equality compares every component, including ones that were never given.
                // "6.0" has a build of -1 and so is not equal to "6.0.0". Each entry in
                // qlmVersions must be written with the same number of parts the caller will pass.
                if (v == version2)
                {
                    return true;
                }
            }

            return false;
        }

        public ELicenseType LicenseType
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                // The integer from netLicenseMgr is cast unchecked. A value with no matching
                // ELicenseType member still yields that number rather than an error.
                return (ELicenseType)netLicenseMgr.LicenseType;
            }
        }

        public int NumberOfLicenses
        {
            [SecuritySafeCriticalAttribute]
            get
            {
                return netLicenseMgr.NumberOfLicenses;
            }
        }

        /// <summary>
        /// Proxy settings are stored on wsUtils without validation. They follow that instance, not
        /// this class.
        /// </summary>
        public string ProxyUser
        {
            get
            {
                return wsUtils.ProxyUser;
            }
            set
            {
                wsUtils.ProxyUser = value;
            }
        }

        public string ProxyPassword
        {
            get
            {
                return wsUtils.ProxyPassword;
            }
            set
            {
                wsUtils.ProxyPassword = value;
            }
        }

        public string ProxyDomain
        {
            get
            {
                return wsUtils.ProxyDomain;
            }
            set
            {
                wsUtils.ProxyDomain = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return wsUtils.ProxyHost;
            }
            set
            {
                wsUtils.ProxyHost = value;
            }
        }

        public int ProxyPort
        {
            get
            {
                return wsUtils.ProxyPort;
            }
            set
            {
                wsUtils.ProxyPort = value;
            }
        }

        public bool UseProxyServer
        {
            get
            {
                return wsUtils.UseProxy;
            }
            set
            {
                wsUtils.UseProxy = value;
            }
        }

        public bool UseProxyHost
        {
            get
            {
                return wsUtils.UseProxyHost;
            }
            set
            {
                wsUtils.UseProxyHost = value;
            }
        }

        /// <summary>
        /// Enable or disable web service url redirecting.
        /// If set to false, the web service url used in CreateActivationKeyEx or AcquireLifetimeLicenseEx will be used directly.
        /// If set to true, url passed argument in CreateActivationKeyEx or AcquireLifetimeLicenseEx will be used to determine the main QLM site by parsing the URL to get the domain and calling RedirectorUrl with the domain as an argument.  If these two functions fails, the URL passed into CreateActivationKeyEx or AcquireLifetimeLicenseEx will be used.
        /// Default value is false.
        /// </summary>
        public bool EnableRedirectUrl
        {
            get
            {
                return wsUtils.enableRedirectUrl;
            }
            set
            {
                wsUtils.enableRedirectUrl = value;
            }
        }

        public bool EnableDRSite
        {
            get
            {
                return wsUtils.EnableDRSite;
            }
            set
            {
                wsUtils.EnableDRSite = value;
            }
        }
        
        public string RedirectorUrl
        {
            get
            {
                return wsUtils.RedirectorUrl;
            }
            set
            {
                wsUtils.RedirectorUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the encryption key used to encrypt and decrypt the activation key during the communication
        /// to the end user web site.  A default key is used, but is recommended to set this to a new
        /// value that is set on the end user web site in order to improve the encryption level during the communication
        /// with the end user web site.  You can change the key on your end user web site, see the "changekey" sample 
        /// under <install>\samples\asp\UserFunctions in the QLM install for more details.  Ensure that all your 
        /// QLM enabled products pass a different key to this function, so a break into one of your QLM enabled products 
        /// do not provide access to other QLM enabled products released by you
        /// </summary>
        public string CommunicationEncryptionKey
        {
            get
            {
                return wsUtils.CommunicationEncryptionKey;
            }
            set
            {
                wsUtils.CommunicationEncryptionKey = value;
                // The admin key is copied from the communication key only while the admin key is
                // empty. After the first copy, later changes to CommunicationEncryptionKey no
                // longer reach AdminEncryptionKey. Set AdminEncryptionKey explicitly if the two
                // must differ, or clear it before setting this property if they must match again.
                if(string.IsNullOrEmpty(wsUtils.AdminEncryptionKey))
                {
                    wsUtils.AdminEncryptionKey = wsUtils.CommunicationEncryptionKey;
                }
            }
        }

        /// <summary>
        /// Communication Encryption Key used for admin endpoints in new REST API for key portal
        /// </summary>
        public string AdminEncryptionKey
        {
            get
            {
                return wsUtils.AdminEncryptionKey;
            }
            set
            {
                wsUtils.AdminEncryptionKey = value;
            }
        }

        public string FloatingDbPassword
        {
            get
            {
                return wsUtils.FloatingDbPassword;
            }
            set
            {
                wsUtils.FloatingDbPassword = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the default URL to the web service used to communicate to the end user web site.
        /// Normally you need to set BlockUserFunctionsFolderAccess (found in 
        /// <install>\UserFunctions\UserFunctionsHelp.html).  Set this value to the correct end user web site
        /// location if you have done this step.
        /// </summary>
        public string DefaultWebServiceUrl
        {
            get
            {
                return defaultWebServiceUrl;
            }
            set
            {
                defaultWebServiceUrl = value;
            }
        }

        /// <summary>
        /// Gets or sets the GUID used to uniquely identify a QLM enabled product.  This value is returned by 
        /// the End User functions on the end user web site under the 'ApplicationID' keyword when you call
        /// the GetProductList.aspx page.  Ensure that this value is set.
        /// </summary>
        public string GUID
        {
            get
            {
                return guid;
            }
            set
            {
                guid = value;
            }
        }

        /// <summary>
        /// Gets or sets the public key provided during your setup.  Use can fetch your key from
        /// the End User Administration pages.
        /// </summary>
        public string EncryptionKey 
        {
            get 
            {
                return encryptionKey;
            }
            set 
            {
                encryptionKey = value;
            }
        }

        /// <summary>
        /// This property has been deprecated and will do nothing.
        /// </summary>
        public bool VerifyTrust
        {
            // Always reads false. Any assigned value is discarded.
            get => false;

            set { }
        }

        public bool LimitTerminalServerInstances 
        {
            get
            {
                return limitTerminalServerInstances;
            }
            set
            {
                limitTerminalServerInstances = value;
            }
        } 
        
        public bool FavorMachineLevelLicenseKey
        {
            get
            {
                return favorMachineLevelLicenseKey;
            }
            set
            {
                favorMachineLevelLicenseKey = value;
            }
        }

        public bool ReadPreviousVersionKeys
        {
            get
            {
                return readPreviousVersionKeys;
            }
            set
            {
                readPreviousVersionKeys = value;
            }
        }

        public bool ReadIsLicensePathFromRegistry
        {
            get
            {
                return readIsLicensePathFromRegistry;
            }
            set
            {
                readIsLicensePathFromRegistry = value;
            }
        }
        
        public EStoreKeysTo StoreKeysLocation
        {
            get
            {
                return storeKeysTo;
            }
            set
            {
                storeKeysTo = value;
            }
        }

        public EStoreKeysOptions StoreKeysOptions
        {
            get
            {
                return storeKeysOption;
            }
            set
            {
                storeKeysOption = value;
            }
        }

        public bool DebugMode
        {
            get
            {
                return debugMode;
            }
            set
            {
                debugMode = value;
            }
        }

        /// <summary>
        /// The proxy, encryption key, redirect and floating database settings all live on this
        /// object. Assigning a new instance drops every value previously set through those
        /// properties.
        /// </summary>
        internal QlmWebServiceUtils WebServiceUtils
        {
            get
            {
                return wsUtils;
            }
            set
            {
                wsUtils = value;
            }
        }

        public bool Write32bitRegistryEntries
        {
            get
            {
                return write32bitRegistryEntries;
            }
            set
            {
                write32bitRegistryEntries = value;
            }
        }        

        /// <summary>
        /// This parameter determines the date in string format passed to the ping function.
        /// This is usually not required unless you know what you are doing.
        /// </summary>
        public string PingDateFormat
        {
            get
            {
                return pingDateFormat;
            }
            set
            {
                pingDateFormat = value;
            }
        }

        public string OverrideKeyStoreRegistry
        {
            get
            {
                return overrideKeyStoreRegistry;
            }
            set
            {
                overrideKeyStoreRegistry = value;
            }
        }

        public QlmEncryptionAlgorigthm EncryptionAlgorithm
        {
            get
            {
                return encryptionAlgorithm;
            }
            set
            {
                encryptionAlgorithm = value;
            }
        }

        /// <summary>
        /// Number of days the Exe Wrapper should display the time remaining wizard before a trial license expires.
        /// Default value is 0, so the wizard will never get displayed.
        /// </summary>
        public int ExeWrapperShowWizardBeforeExpiry
        {
            get
            {
                return exeWrapperShowWizardBeforeExpiry;
            }
            set
            {
                exeWrapperShowWizardBeforeExpiry = value;
            }
        }

        /// <summary>
        /// If true the SoapExtension will be used for encrypting messages from end user site to the QLM server.
        /// Only the QLMAccessCodeByEndpoint call is encrypted.  End User functions have to be upgraded for this to work.
        /// If you are are using User Authentication from the QLM server as well and your product is distributed with an 
        /// embedded user name and password to be able to make call to QLM server with this option you also need to 
        ///  set your QLM encryption key as the user name string and the current time in GMT as the password. Set the 
        /// username to 'qlm1' if you set EnableFastPing to true.
        /// </summary>
        public bool EnableSoapExtension
        {
            get
            {
                return enableSoapExtension;
            }
            set
            {
                enableSoapExtension = value;
            }
        }

        public bool LoadDllFromMemory
        {
            // Always reads false. Any assigned value is discarded, and the same holds for
            // RegistrationFreeAssembly and FavorLoadDllFromMemory.
            get => false;

            set { }
        }
        
        public bool RegistrationFreeAssembly
        {
            get => false;

            set { }
        }
        
        public bool FavorLoadDllFromMemory
        {
            get => false;

            set { }
        }

        public bool EnableFastPing
        {
            get
            {
                return enableFastPing;
            }
            set
            {
                enableFastPing = value;
            }
        }

        /// <summary>
        /// This property can be used to set the date and time within the application as if the computer clock reads this date.
        /// This can be used for example, if an application collects customer demo information over several days, you can simulate
        /// committing the data at different times, even though the customer may keep the computer clock at the same date and
        /// time.  Retrieve or set the date and time in GMT time.
        /// </summary>
        public DateTime SimulatedDateTime
        {
            get
            {
                return netLicenseMgr.SimulatedDateTime;
            }
            set
            {
                // DateTime.MinValue skips the professional check, so clearing the simulated clock
                // works on any edition. Setting any other value requires the professional API.
                if (value != DateTime.MinValue)
                {
                    EnsureProfessionalApiAllowed(string.Empty);
                }
                netLicenseMgr.SimulatedDateTime = value;
            }
        }

        #endregion

        #region IQlmLicense public functions

        /// <summary>
        /// Please use CreateFloatingLicenseKey from the Operations function table instead.
        /// </summary>
        public void CreateFloatingLicenseKey(string webServiceUrl, string email, string features, int numSeats, string qlmVersion, 
                                             string userData1, DateTime expiryDate, int expiryDuration, out string results)
        {
            DisplayNagDialog();
            // The enterprise check runs here, and the Ex3 call below then runs the professional
            // check and shows the nag dialog again.
            EnsureEnterpriseApiAllowed(webServiceUrl);
            // A floating key is requested as one key with numSeats seats, zero floating seats and
            // multiple activations allowed. Vendor and affiliate are empty, with no maintenance
            // and no generic license.
            CreateActivationKeyWithExpiryDateEx3(webServiceUrl, email, features, 1, numSeats, 0, true, qlmVersion, string.Empty, userData1, 
                                                 string.Empty, expiryDate, expiryDuration, false, false, out results);
        }

        /// <summary>
        /// Please use CreateActivationKey from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey,
                                          string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {            
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);
            // Emails for key creation are encrypted with the admin key, while computer IDs and
            // product names use the communication key. The server must decrypt each with the
            // matching key. In this method, encryption and the REST call run before the try, so
            // anything they throw reaches the caller.
            string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

            
            if (UseNetCoreServer(webServiceUrl))
            {
                response = QlmLicenseWebServiceExtensions.CreateActivationKey(this, GetWebServiceUrl(webServiceUrl),
                                                encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                features, numSeats, useMultipleActivationsKey,
                                                qlmVersion, vendor, userData1, affiliateID);
                return;
            }


            // Only the SOAP call is inside the try here, unlike the sibling methods where
            // encryption and the REST call are inside it as well.
            try
            {
                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                // Reading .Result blocks the calling thread until the SOAP call finishes, so
                // calling from a UI thread freezes it for the length of the request.
                response = service.CreateActivationKeyAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features,
                                                                numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                                                                userData1, affiliateID).Result.response;
            }
            catch (WebException ex)
            {
                // Errors are turned into a response string rather than thrown. Callers see failure
                // only by parsing response.
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx(string webServiceUrl, string email, int[] features, int numSeats,
                                                        bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, 
                                                        string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDate(this, GetWebServiceUrl(webServiceUrl),
                                                    encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                    features, numSeats, useMultipleActivationsKey,
                                                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                    return;
                }


                // A new configured client is built per call with the current GUID and
                // enableSoapExtension value. Changes to those take effect on the next call.
                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.CreateActivationKeyWithExpiryDateAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features,
                                                                numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                                                                userData1, affiliateID, expiryDate, expiryDuration).Result.response;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx2(string webServiceUrl, string email, string features, int numSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID, 
                                                         DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);
  
            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx2(this, GetWebServiceUrl(webServiceUrl),
                                                encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                features, numSeats, useMultipleActivationsKey,
                                                qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration);
                    return;
                }

                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.CreateActivationKeyWithExpiryDateEx2Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features,
                                                                numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                                                                 userData1, affiliateID, expiryDate, expiryDuration).Result.response;

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx3(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID, 
                                                         DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx3(this, GetWebServiceUrl(webServiceUrl),
                                                encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                                                qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense);
                    return;
                }

                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.CreateActivationKeyWithExpiryDateEx3Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features,
                                                                        numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion, 
                                                                        vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense).Result.response;
               
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx4(string webServiceUrl, string email, string features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID,
                                                         DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
 
                if (UseNetCoreServer(webServiceUrl))
                {
                    // The license model is sent as its integer value, so reordering ELicenseModel
                    // members changes what the server receives.
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyWithExpiryDateEx4(this, GetWebServiceUrl(webServiceUrl),
                                                  encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                  features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                                                  qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel);
                    return;
                }
                
                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.CreateActivationKeyWithExpiryDateEx4Async(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features,
                                                                        numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey, qlmVersion,
                                                                         vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense, (int)licenseModel).Result.response;

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx5(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID,
                                                         DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Ex5 uses the IssueActivationKeyEx3 endpoint with an empty order ID. The SOAP
                    // reply is read from .results, not .response.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this, GetWebServiceUrl(webServiceUrl),
                                                  encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                  numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
                                                  qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, 0, comment, (int)licenseModel);
                    return;
                }

                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension,
                                                        encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                        numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense,useMultipleActivationsKey,
                                                        qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;
            }
            catch (WebException ex)
            {
                 response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx6(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID,
                                                         DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, string comment, EOrderStatus orderStatus, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);
 
            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);
               
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Ex6 differs from Ex5 only in passing orderStatus on the REST path.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx3(this, GetWebServiceUrl(webServiceUrl),
                                                  encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                  numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
                                                  qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, (int)orderStatus, comment, (int)licenseModel);
                    return;
                }

                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                // The SOAP reply here is read from .results, unlike the earlier Ex methods.
                response = service.IssueActivationKeyEx3Async(QlmWebServiceUtils.soapExtension,
                                                        encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                        numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
                                                        qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, string.Empty, -1, comment, (int)licenseModel).Result.results;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        public void CreateActivationKeyWithExpiryDateEx7(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID,
                                                         DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, 
                                                         string comment, EOrderStatus orderStatus, string productProperties, out string response)
        {
            // Ex7 is Ex8 with an empty order ID.
            CreateActivationKeyWithExpiryDateEx8(webServiceUrl, email, features, numKeysToCreate, numSeats, numFloatingSeats, useMultipleActivationsKey,
                                                 qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, maintenance, genericLicense,
                                                 licenseModel, comment, orderStatus, productProperties, string.Empty, out response);
        }

        public bool UseNetCoreServer(string webServiceUrl) {

            if (GetWebServiceUrl(webServiceUrl).Contains("/api"))
                return true;
            
            return false;
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDateEx8(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID,
                                                         DateTime expiryDate, int expiryDuration, bool maintenance, bool genericLicense, ELicenseModel licenseModel, 
                                                         string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            response = string.Empty;
            
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

              
                if (UseNetCoreServer(webServiceUrl))
                {
                    // Ex8 adds orderID and productProperties and targets IssueActivationKeyEx4 on
                    // both paths.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx4(this, GetWebServiceUrl(webServiceUrl),
                                                  encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                  numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
                                                  qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                    return;
                }

                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.IssueActivationKeyEx4Async(QlmWebServiceUtils.soapExtension,
                                                        encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                        numKeysToCreate, numSeats, numFloatingSeats, maintenance, genericLicense, useMultipleActivationsKey,
                                                        qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        public void CreateActivationKeyWithExpiryDateEx9(string webServiceUrl, string email, int[] features, int numKeysToCreate, int numSeats, int numFloatingSeats, bool useMultipleActivationsKey,
                                                         string qlmVersion, string vendor, string userData1, string affiliateID,
                                                         DateTime expiryDate, int expiryDuration, DateTime maintenancePlanExpiryDate, bool genericLicense, ELicenseModel licenseModel, 
                                                         string comment, EOrderStatus orderStatus, string productProperties, string orderID, out string response)
        {
            response = string.Empty;
            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Ex9 sends a maintenance plan expiry date instead of Ex8's maintenance flag,
                    // through IssueActivationKeyEx5.
                    response = QlmLicenseWebServiceExtensions.IssueActivationKeyEx5(this, GetWebServiceUrl(webServiceUrl),
                                                  encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                  numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey,
                                                  qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties);
                    return;
                }
                
                 QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.IssueActivationKeyEx5Async(QlmWebServiceUtils.soapExtension,
                                                            encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                            numKeysToCreate, numSeats, numFloatingSeats, maintenancePlanExpiryDate, genericLicense, useMultipleActivationsKey,
                                                            qlmVersion, features, userData1, affiliateID, expiryDate, expiryDuration, orderID, (int)orderStatus, comment, (int)licenseModel, productProperties).Result.results;

            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use the new QlmArguments to pass arguments when creating the arguments.  The QLM Web Service will automatically route the call
        /// the AspUserFunctions and extract the arguments and construct a QLM Style arguments string if the License Limits are defined in the 
        /// Web Server active product.  If your product need more arguments than the defines, you are own your our with the new QlmArguments class.
        /// Please see documentation on QlmArguments Class.
        /// You will need to update your web server to QLM 6.0.16 or later to take advantage of this feature.
        /// </summary>
        public void CreateActivationKeyFromArgs(string webServiceUrl, string email, QlmArguments arguments, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    // Neither branch returns early here, so both fall through to the catch
                    // handling.
                    response = QlmLicenseWebServiceExtensions.CreateActivationKeyFromArgs(this, GetWebServiceUrl(webServiceUrl),
                                                                encryptedEmail, arguments);
                }
                else
                {

                    // The SOAP proxy has its own QlmArguments type, so the caller's object is
                    // converted before sending. The REST path takes it unchanged.
                    QlmAspService.QlmArguments oldArguments = ConvertQlmArguments(arguments);

                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = service.CreateActivationKeyFromArgsAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, oldArguments).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateOrder from the Operations function table instead.
        /// </summary>
        public void CreateOrderEx(string webServiceUrl, string email, int[] features, int numSeats, bool useMultipleActivationsKey,
                                  string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                  string orderID, int orderStatus, out string response)
        {
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                string encryptedEmail = wsUtils.Encrypt(email, wsUtils.AdminEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateOrder(this, GetWebServiceUrl(webServiceUrl),
                                                    encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, 
                                                    features, numSeats, useMultipleActivationsKey,
                                                    qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus);
                    return;
                }

                QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                response = service.CreateOrderAsync(QlmWebServiceUtils.soapExtension, encryptedEmail, this.ProductID, this.MajorVersion, this.MinorVersion, features,
                                                    numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                                                    userData1, affiliateID, expiryDate, expiryDuration, 
                                                    orderID, orderStatus).Result.response;
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }
        }

        /// <summary>
        /// Please use CreateComputerBoundTrialKey from the Operations function table instead.
        /// </summary>
        public string CreateComputerBoundTrialKey(string webServiceUrl, string computerID, string computerName, string email, 
                                                   string features, string affiliateID, string userData1, out string response)
        {
            // Stays empty unless the response parses into a license with a computer key.
            string encryptedActivationKey = string.Empty;
            response = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // Trial keys encrypt the computer ID with the communication key, not the admin key
                // used for emails elsewhere.
                string encryptedComputerID = wsUtils.Encrypt(computerID, wsUtils.CommunicationEncryptionKey, encryptionEncoding);

                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.CreateComputerBoundTrialKeyEx(this, GetWebServiceUrl(webServiceUrl),
                                                    encryptedComputerID, computerName, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                    email, features, affiliateID, userData1, this.Version);
                }
                else 
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    // this.Version sends the engine version held by netLicenseMgr, so the trial
                    // key is built for that version rather than for qlmVersion.
                    response = service.CreateComputerBoundTrialKeyExAsync(QlmWebServiceUtils.soapExtension, encryptedComputerID, computerName, this.ProductID, this.MajorVersion, this.MinorVersion,
                                                                          email, features, affiliateID, userData1, this.Version).Result.response;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            try
            {
                ILicenseInfo oLicenseInfo = new LicenseInfo();
                string errorMessage = string.Empty;                
                // The response may hold error text from ConstructErrorResponse. Only ComputerKey
                // is returned, so any parse failure gives an empty string. The parse error message
                // is dropped, and callers must inspect response for the reason.
                if (ParseResults(response, ref oLicenseInfo, ref errorMessage))
                {
                    encryptedActivationKey = oLicenseInfo.ComputerKey; 
                }
            }
            catch (WebException ex)
            {
                // A WebException raised while parsing replaces response with an error text,
                // discarding the server reply.
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            return encryptedActivationKey;
        }

        /// <summary>
        /// Call this function to retrieve the product features for a product.
        /// </summary>
        public string GetProductFeatures(string webServiceUrl, string productName, int productID, int majorVersion, int minorVersion, out string errorMessage)
        {
            // Stays empty unless the response parses successfully.
            string productFeatures = string.Empty;
            string response = string.Empty;
            errorMessage = string.Empty;

            DisplayNagDialog();

            EnsureProfessionalApiAllowed(webServiceUrl);

            try
            {
                // The product name is encrypted with the communication key. productID and the
                // version numbers are sent in clear.
                string encryptedProductName = wsUtils.Encrypt(productName, wsUtils.CommunicationEncryptionKey, encryptionEncoding);
                if (UseNetCoreServer(webServiceUrl))
                {
                    response = QlmLicenseWebServiceExtensions.GetProductFeatures(this, GetWebServiceUrl(webServiceUrl), encryptedProductName, productID, majorVersion, minorVersion);
                }
                else
                {
                    QlmWebService.QlmService service = CreateConfiguredServiceClient(webServiceUrl, this.GUID, enableSoapExtension);
                    response = service.GetProductFeaturesAsync(QlmWebServiceUtils.soapExtension, encryptedProductName, productID, majorVersion, minorVersion).Result.result;
                }
            }
            catch (WebException ex)
            {
                response = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            try
            {
                ILicenseInfo oLicenseInfo = new LicenseInfo();

                // A transport error lands in response and is still parsed, so its message ends up
                // in errorMessage through ParseResults, and the method returns an empty feature
                // string.
                if (ParseResults(response, ref oLicenseInfo, ref errorMessage))
                {
                    productFeatures = oLicenseInfo.Features;
                }
            }
            catch (WebException ex)
            {
                 // Replaces whatever ParseResults wrote into errorMessage.
                 errorMessage = ConstructErrorResponse(Resources.FailedToCreateActivationKey, ex, webServiceUrl);
            }

            return productFeatures;
        }

        /// <summary>
        /// Please use CreateActivationKey from the Operations function table instead.
        /// </summary>
        public void CreateActivationKey(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey,
                                string qlmVersion, string vendor, string userData1, string affiliateID, out string response)
        {
            response = string.Empty;
            // The single-int overload fills a four-slot feature array with only the first slot
            // set. For example, features = 5 becomes {5, 0, 0, 0}.
            int[] featureArray = new int[4];
            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;
            // Forwards to CreateActivationKeyEx, which performs the nag dialog, edition check and
            // encryption.
            CreateActivationKeyEx(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                                  userData1, affiliateID, out response);
        }

        /// <summary>
        /// Please use CreateActivationKeyWithExpiryDate from the Operations function table instead.
        /// </summary>
        public void CreateActivationKeyWithExpiryDate(string webServiceUrl, string email, int features, int numSeats,
                                                      bool useMultipleActivationsKey, string qlmVersion, string vendor, string userData1, 
                                                      string affiliateID, DateTime expiryDate, int expiryDuration, out string response)
        {
            response = string.Empty;
            // Same four-slot expansion as CreateActivationKey. Only the first feature set is
            // carried.
            int[] featureArray = new int[4];
            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;

            // Forwards to CreateActivationKeyWithExpiryDateEx, which performs the nag dialog,
            // edition check and encryption.
            CreateActivationKeyWithExpiryDateEx(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey,
                                          qlmVersion, vendor, userData1, affiliateID, expiryDate, expiryDuration, out response);
        }

        /// <summary>
        /// Please use CreateOrder from the Operations function table instead.
        /// </summary>
        public void CreateOrder(string webServiceUrl, string email, int features, int numSeats, bool useMultipleActivationsKey,
                                string qlmVersion, string vendor, string userData1, string affiliateID, DateTime expiryDate, int expiryDuration,
                                string orderID, int orderStatus, out string response)
        {
            response = string.Empty;
            // Same four-slot expansion. orderID and orderStatus pass through unchanged.
            int[] featureArray = new int[4];
            featureArray[0] = features;
            featureArray[1] = 0;
            featureArray[2] = 0;
            featureArray[3] = 0;
            // Forwards to CreateOrderEx, which performs the nag dialog, edition check and
            // encryption.
            CreateOrderEx(webServiceUrl, email, featureArray, numSeats, useMultipleActivationsKey, qlmVersion, vendor,
                          userData1, affiliateID, expiryDate, expiryDuration, orderID, orderStatus, out response);
        }

        /// <summary>
        /// Write the product properties for a product activation key into an Xml file
        /// </summary>
        public bool WriteProductPropertiesFile(string activationKey, string licenseFile, out string errorMessage)
        {
            bool result = false;

            errorMessage = string.Empty;

            try
            {
                string response = string.Empty;
                // Only an empty or null property string counts as failure here. The response text
                // from this call is not inspected.
                string productProperties = this.GetProductProperties(string.Empty, activationKey, out response);

                if (string.IsNullOrEmpty(productProperties))
                {
                    errorMessage = Resources.ProductPropertyLicenseNotFound;
                    return false;
                }

                QlmProductProperties qlmProductProperties = new QlmProductProperties();
                // UTF-8 without a BOM keeps the file bytes identical to the string whose signature
                // is checked next. The write happens before the check, so on a false return the
                // file may already be on disk.
                System.IO.File.WriteAllText(licenseFile, productProperties, new System.Text.UTF8Encoding(false));

                // Returns true only when the properties verify against RsaPublicKey.
                if (qlmProductProperties.ValidateSignature(productProperties, this.RsaPublicKey, out errorMessage))
                {
                    result = true;
                }
                else
                {
                    // The public key, properties and detailed error are logged under event IDs
                    // 255, 260 and 265 before errorMessage is replaced with the generic
                    // InvalidSignature text. After that, the detailed reason is only in the log.
                    LogEvent(EventLogEntryType.Information, 255, THIS_MODULE, string.Format("PublicKey: {0}", this.RsaPublicKey));
                    LogEvent(EventLogEntryType.Information, 260, THIS_MODULE, string.Format("Properties: {0}", productProperties));
                    LogEvent(EventLogEntryType.Error, 265, THIS_MODULE, string.Format("Error: {0}", errorMessage));
                    errorMessage = Resources.InvalidSignature;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including I/O errors from writing licenseFile, becomes a false
                // return with the exception message.
                errorMessage = ex.Message;
            }

            return result;
        }

        #endregion
    }
}
