/*
 * Holds the settings for one web service profile: primary and disaster-recovery URLs, encryption
 * keys, database server and login, data file paths, logging and log retention, license key format
 * sizes, customer portal URLs and external sign-in client IDs. The parameterless constructor fills
 * in defaults. The copy constructor starts from those defaults and then overwrites the fields it
 * takes from a source profile. ActiveUrl chooses between the two URLs according to UsePrimarySite,
 * and profiles sort and display by name through CompareTo and ToString.
 */
using System;
using System.Collections;
using QlmLicenseLib;
using QlmDbUtils;
using IsUtils;

namespace QlmServerUtils
{
    //----------------------------------------------------------------------------------------------------
    public class WebServiceProfile : System.IComparable
    {
        #region Constants
        //------------------------------------------------------------------------------------------------
        private const string CLASS = "WebServiceProfile";
        #endregion

        #region Member Variables
        //------------------------------------------------------------------------------------------------
        private string _name;
        /// <summary>
        /// Like _name, this field and those down through _dbEngine get no value in the
        /// parameterless constructor, so they stay null until assigned or copied from a source
        /// profile.
        /// </summary>
        private string _guid;
        private string _url;
        private string _drUrl;
        private string _communicationEncryptionKey;
        private string _adminEncryptionKey;
        private string _dataEncryptionKey;
        private string _dbEngine;
        private string _productsFile;
        private string _affiliatesFile;
        private string _queriesFile;
        private string _vendorId;
        /// <summary>
        /// Both objects are created in the parameterless constructor, so a new profile has non-null
        /// settings and credentials unless a setter replaces them.
        /// </summary>
        private SqlSettings _sqlSettings;
        private WebServiceCredentials _webServiceCredentials;
        private string _portalLicenseKey;
        private string _portalLicenseKeys;
        /// <summary>
        /// Chooses which URL ActiveUrl returns, true for Url and false for DisasterRecoveryUrl; a
        /// new profile starts with true.
        /// </summary>
        private bool _usePrimarySite;

        private string _dbServer;
        private string _dbName;
        private string _dbUser;
        private string _dbPassword;

        /// <summary>
        /// Held as an int rather than ELoggingLevel, so any integer can be stored; the constructor
        /// stores Informational, which is 7.
        /// </summary>
        private int _iLoggingLevel;
        private bool _bEnabled;
        private string _emailTemplatesFolder;

        /// <summary>
        /// The group size starts at QlmLicense.GROUP_SIZE_6, and the max group size is then set
        /// from it, so the two match on a new profile.
        /// </summary>
        private int _iLicenseKeyFormatGroupSize;
        private int _iLicenseKeyFormatMaxGroupSize;
        private int _iDeleteLogsAfterXDays;

        private string _recaptchaSiteKey;
        private string _recaptchaSecretKey;

        private string _customerPortalAPIUrl;
        private string _customerPortalAppUrl;
        private string _customerSiteUrl;

        private string _googleClientId;
        private string _facebookAppId;
        private string _azureClientId;
        private string _qlmVersion;

        /// <summary>
        /// Each level's value includes the bits of every lower level: Error 1, Warning 2|1 = 3,
        /// Informational 4|3 = 7, Verbose 8|7 = 15. A bit test such as (level &amp; Error) != 0 is
        /// therefore true for Error and every higher level, while None (0) passes no test.
        /// </summary>
        public enum ELoggingLevel
        {
            None = 0,
            Error = 1,
            Warning = 2 | Error,
            Informational = 4 | Warning,
            Verbose = 8 | Informational,
        }
        #endregion

        #region Constructors
        public WebServiceProfile()
        {
            _productsFile = String.Empty;
            _affiliatesFile = String.Empty;
            _queriesFile = String.Empty;

            _sqlSettings = new SqlSettings();
            _webServiceCredentials = new WebServiceCredentials();
            _vendorId = String.Empty;
            _portalLicenseKey = String.Empty;
            _portalLicenseKeys = String.Empty;
            _usePrimarySite = true;
            // The verbatim string keeps the single backslash, naming the SQLEXPRESS named instance
            // on the local machine.
            _dbServer = @".\SQLEXPRESS";
            _dbName = "QlmLicenseServer";
            _dbUser = "QlmLicenseServer";
            _dbPassword = QlmAuthorizedUserNamePasswordPair.DEFAULT_PASSWORD;

            _iLoggingLevel = (int)ELoggingLevel.Informational;
            _bEnabled = true;
            _emailTemplatesFolder = String.Empty;

            _iLicenseKeyFormatGroupSize = QlmLicense.GROUP_SIZE_6;
            // Assigned after the group size so that it copies the value just set.
            _iLicenseKeyFormatMaxGroupSize = _iLicenseKeyFormatGroupSize;
            _iDeleteLogsAfterXDays = 365;

            _recaptchaSiteKey = String.Empty;
            _recaptchaSecretKey = String.Empty;

            _customerPortalAPIUrl = String.Empty;
            _customerPortalAppUrl = String.Empty;
            _customerSiteUrl = String.Empty;

            _googleClientId = String.Empty;
            _facebookAppId = String.Empty;
            _azureClientId = String.Empty;
            _qlmVersion = QlmVersionHelper.CURRENT_VERSION_STRING_15111;
        }

        /// <summary>
        /// Copy constructor. this() runs first, so every field not copied below keeps its default
        /// instead of the source's value. That covers LoggingLevel and both license key group sizes.
        /// </summary>
        public WebServiceProfile(WebServiceProfile source) : this()
        {
            this._name                      = source._name;
            this._productsFile              = source._productsFile;
            this._affiliatesFile            = source._affiliatesFile;
            this._queriesFile               = source._queriesFile;
            this._sqlSettings               = source._sqlSettings;
            // Credentials are rebuilt through WebServiceCredentials' own copy constructor instead
            // of being assigned; every other field here, SqlSettings included, is assigned
            // directly from the source.
            this._webServiceCredentials     = new QlmLicenseLib.WebServiceCredentials(source._webServiceCredentials);
            this._vendorId                  = source._vendorId;
            this._portalLicenseKey          = source._portalLicenseKey;
            this._portalLicenseKeys         = source._portalLicenseKeys;
            this._usePrimarySite            = source._usePrimarySite;
            this._dbServer                  = source._dbServer;
            this._dbName                    = source._dbName;
            this._dbUser                    = source._dbUser;
            this._dbPassword                = source._dbPassword;
            this._bEnabled                  = source._bEnabled;
            this._emailTemplatesFolder      = source._emailTemplatesFolder;
            this._iDeleteLogsAfterXDays = source._iDeleteLogsAfterXDays;
            this._guid                      = source._guid;
            this._url                       = source._url;
            this._drUrl                     = source._drUrl;
            this._communicationEncryptionKey = source._communicationEncryptionKey;
            this._adminEncryptionKey        = source._adminEncryptionKey;
            this._dataEncryptionKey         = source._dataEncryptionKey;
            this._dbEngine                  = source._dbEngine;
            this._customerPortalAPIUrl      = source._customerPortalAPIUrl;
            this._customerPortalAppUrl      = source._customerPortalAppUrl;
            this._customerSiteUrl           = source._customerSiteUrl;
            this._recaptchaSiteKey          = source._recaptchaSiteKey;
            this._recaptchaSecretKey        = source._recaptchaSecretKey;
            this._googleClientId            = source._googleClientId;
            this._facebookAppId             = source._facebookAppId;
            this._azureClientId             = source._azureClientId;
            this._qlmVersion                = source._qlmVersion;
        }
        #endregion

        #region Instance Methods
        //------------------------------------------------------------------------------------------------
        public int CompareTo(object other)
        {
            // Compares the two ToString results with Comparer.Default, which for strings uses the
            // current culture; a null name sorts before any non-null one. Any object may be passed
            // since only its ToString is used, but a null other throws NullReferenceException.
            return Comparer.Default.Compare(ToString(), other.ToString());
        }

        //------------------------------------------------------------------------------------------------
        public override string ToString()
        {
            // Returns the raw name, which is null on a profile whose Name was never set or copied.
            return _name;
        }
        #endregion

        #region Instance Properties
        //------------------------------------------------------------------------------------------------
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        public string DisasterRecoveryUrl
        {
            get { return _drUrl; }
            set { _drUrl = value; }
        }

        public string ActiveUrl
        {
            // There is no fallback: if the selected URL is null or empty it is returned as is,
            // even when the other URL is set.
            get { return (_usePrimarySite) ? Url : DisasterRecoveryUrl; }
        }

        public string CommunicationEncryptionKey
        {
            get { return _communicationEncryptionKey; }
            set { _communicationEncryptionKey = value; }
        }

        public string AdminEncryptionKey
        {
            get { return _adminEncryptionKey; }
            set { _adminEncryptionKey = value; }
        }

        public string DataEncryptionKey
        {
            get { return _dataEncryptionKey; }
            set { _dataEncryptionKey = value; }
        }

        public string DbEngine
        {
            get { return _dbEngine; }
            set { _dbEngine = value; }
        }

        public string ProductsFile
        {
            get { return _productsFile; }
            set { _productsFile = value; }
        }

        public string AffiliatesFile
        {
            get { return _affiliatesFile; }
            set { _affiliatesFile = value; }
        }

        public string QueriesFile
        {
            get { return _queriesFile; }
            set { _queriesFile = value; }
        }

        public string VendorID
        {
            get { return _vendorId; }
            set { _vendorId = value; }
        }

        public SqlSettings SQLSettings
        {
            get { return _sqlSettings; }
            set { _sqlSettings = value; }
        }

        public WebServiceCredentials WSCredentials
        {
            get { return _webServiceCredentials; }
            set { _webServiceCredentials = value; }
        }

        public string PortalLicenseKey
        {
            get { return _portalLicenseKey; }
            set { _portalLicenseKey = value; }
        }

        public string PortalLicenseKeys
        {
            get { return _portalLicenseKeys; }
            set { _portalLicenseKeys = value; }
        }

        public bool UsePrimarySite
        {
            get { return _usePrimarySite; }
            set { _usePrimarySite = value; }
        }

        public string DbServer
        {
            get { return _dbServer; }
            set { _dbServer = value; }
        }

        public string DbName
        {
            get { return _dbName; }
            set { _dbName = value; }
        }

        public string DbUser
        {
            get { return _dbUser; }
            set { _dbUser = value; }
        }

        public string DbPassword
        {
            get { return _dbPassword; }
            set { _dbPassword = value; }
        }

        /// <summary>
        /// Stores the raw int, so ELoggingLevel values must be cast, e.g.
        /// (int)ELoggingLevel.Verbose gives 15.
        /// </summary>
        public int LoggingLevel
        {
            get { return _iLoggingLevel; }
            set { _iLoggingLevel = value; }
        }

        public bool Enabled
        {
            get { return _bEnabled; }
            set { _bEnabled = value; }
        }

        public int LicenseKeyFormatGroupSize
        {
            get { return _iLicenseKeyFormatGroupSize; }
            set { _iLicenseKeyFormatGroupSize = value; }
        }

        public int LicenseKeyFormatMaxGroupSize
        {
            get { return _iLicenseKeyFormatMaxGroupSize; }
            set { _iLicenseKeyFormatMaxGroupSize = value; }
        }

        /// <summary>
        /// The setter does no range check; zero or a negative count is stored as given.
        /// </summary>
        public int DeleteLogsAfterXDays
        {
            get { return _iDeleteLogsAfterXDays; }
            set { _iDeleteLogsAfterXDays = value; }
        }

        public string EmailTemplatesFolder
        {
            get { return _emailTemplatesFolder; }
            set { _emailTemplatesFolder = value; }
        }

        public string RecaptchaSiteKey
        {
            get { return _recaptchaSiteKey; }
            set { _recaptchaSiteKey = value; }
        }

        public string RecaptchaSecretKey
        {
            get { return _recaptchaSecretKey; }
            set { _recaptchaSecretKey = value; }
        }

        /// <summary>
        /// A string, not System.Guid; it is null on a new profile and taken over by the copy
        /// constructor.
        /// </summary>
        public string Guid
        {
            get { return _guid; }
            set { _guid = value; }
        }

        public string CustomerPortalAPIUrl
        {
            get { return _customerPortalAPIUrl; }
            set { _customerPortalAPIUrl = value; }
        }

        public string CustomerPortalAppUrl
        {
            get { return _customerPortalAppUrl; }
            set { _customerPortalAppUrl = value; }
        }

        public string CustomerSiteUrl
        {
            get { return _customerSiteUrl; }
            set { _customerSiteUrl = value; }
        }

        public string GoogleClientID
        {
            get { return _googleClientId; }
            set { _googleClientId = value; }
        }

        public string FacebookAppID
        {
            get { return _facebookAppId; }
            set { _facebookAppId = value; }
        }

        public string AzureClientID
        {
            get { return _azureClientId; }
            set { _azureClientId = value; }
        }

        /// <summary>
        /// A new profile holds QlmVersionHelper.CURRENT_VERSION_STRING_15111, and the copy
        /// constructor overwrites it with the source's value.
        /// </summary>
        public string QlmVersion
        {
            get { return _qlmVersion; }
            set { _qlmVersion = value; }
        }
        #endregion
    }
}
