/*
 * Holds the settings of one web service profile: primary and disaster-recovery URLs, encryption
 * keys, database connection values, logging level, license key format, portal and reCAPTCHA keys,
 * and sign-in client IDs. Most fields start with a default and are exposed through plain
 * properties. The copy constructor copies every field from another profile. CompareTo and ToString
 * let profiles sort by name, and ActiveUrl chooses which of the two URLs callers should use.
 */
using System;
using System.Collections;

using QlmLicenseLib;
using QlmDbUtils;

namespace QlmServerUtils
{
    public class WebServiceProfile : IComparable
    {
        private const string DEFINE = "WebServiceProfile";

        /// <summary>
        /// Creates the credentials object because its field starts as null; the copy constructor
        /// reads credentials from its source, so a profile built here always has credentials to
        /// copy.
        /// </summary>
        public WebServiceProfile()
        {
            WSCredentials = new WebServiceCredentials();
        }

        /// <summary>
        /// Field initializers run before this body, including a fresh SqlSettings and a
        /// QlmAssemblyVersion.Get() call, and both are then overwritten from the source.
        /// Credentials and SQL settings go through DeepCopy. Every other field is a string, int or
        /// bool and is assigned directly.
        /// </summary>
        public WebServiceProfile(WebServiceProfile source)
        {
            _name = source._name;
            _url = source._url;
            _disasterRecoveryUrl = source._disasterRecoveryUrl;
            WSCredentials = source.WSCredentials.DeepCopy();
            _comKey = source._comKey;
            _adminKey = source._adminKey;
            _dataKey = source._dataKey;
            _productsFile = source._productsFile;
            _affiliatesFile = source._affiliatesFile;
            _queriesFile = source._queriesFile;
            _dbEngine = source._dbEngine;
            _vendorID = source._vendorID;

            _sqlSettings = source._sqlSettings.DeepCopy();

            _portalLicenseKey = source._portalLicenseKey;
            _portalLicenseKeys = source._portalLicenseKeys;

            _usePrimaryUrl = source._usePrimaryUrl;

            _dbServer = source._dbServer;
            _dbName = source._dbName;
            _dbUser = source._dbUser;
            _dbPassword = source._dbPassword;
            _loggingLevel = source._loggingLevel;
            _enabled = source._enabled;
            _licenseKeyFormatGroupSize = source._licenseKeyFormatGroupSize;
            _licenseKeyFormatMaxGroupSize = source._licenseKeyFormatMaxGroupSize;
            _deleteLogsAfterXDays = source._deleteLogsAfterXDays;
            _emailTemplatesFolder = source._emailTemplatesFolder;

            _recaptchaSiteKey = source._recaptchaSiteKey;
            _recaptchaSecretKey = source._recaptchaSecretKey;

            Guid = source.Guid;

            _customerPortalAPIUrl = source._customerPortalAPIUrl;
            _customerPortalAppUrl = source._customerPortalAppUrl;
            _customerSiteUrl = source._customerSiteUrl;
            _googleClientID = source._googleClientID;
            _facebookAppID = source._facebookAppID;
            _azureClientID = source._azureClientID;
            _qlmVersion = source._qlmVersion;
        }

        /// <summary>
        /// Compares the names returned by ToString using Comparer.Default, which compares strings
        /// by the current culture. A profile whose name is null sorts before named ones.
        /// </summary>
        public int CompareTo(object other)
        {
            return Comparer.Default.Compare(ToString(), other.ToString());
        }

        public override string ToString()
        {
            return _name;
        }

        #region Enums
        /// <summary>
        /// Each level sets all the bits of the levels below it (1, 3, 7 and 15 are binary 1, 11,
        /// 111 and 1111), so a higher level is a superset of a lower one in bitwise terms.
        /// </summary>
        public enum ELoggingLevel
        {
            None = 0,
            Error = 1,
            Warning = 3,
            Informational = 7,
            Verbose = 15
        }

        #endregion

        #region Properties
        private string _name = null;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _url = null;
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }

        private string _disasterRecoveryUrl = null;
        public string DisasterRecoveryUrl
        {
            get { return _disasterRecoveryUrl; }
            set { _disasterRecoveryUrl = value; }
        }

        /// <summary>
        /// Returns Url while UsePrimarySite is true. Otherwise it returns DisasterRecoveryUrl as it
        /// stands, with no fallback when that value is null or empty.
        /// </summary>
        public string ActiveUrl
        {
            get { return _usePrimaryUrl ? _url : _disasterRecoveryUrl; }
        }

        private string _comKey = null;
        public string CommunicationEncryptionKey
        {
            get { return _comKey; }
            set { _comKey = value; }
        }

        private string _adminKey = null;
        public string AdminEncryptionKey
        {
            get { return _adminKey; }
            set { _adminKey = value; }
        }

        private string _dataKey = null;
        public string DataEncryptionKey
        {
            get { return _dataKey; }
            set { _dataKey = value; }
        }

        private string _dbEngine = null;
        public string DbEngine
        {
            get { return _dbEngine; }
            set { _dbEngine = value; }
        }

        private string _productsFile = string.Empty;
        public string ProductsFile
        {
            get { return _productsFile; }
            set { _productsFile = value; }
        }

        private string _affiliatesFile = string.Empty;
        public string AffiliatesFile
        {
            get { return _affiliatesFile; }
            set { _affiliatesFile = value; }
        }

        private string _queriesFile = string.Empty;
        public string QueriesFile
        {
            get { return _queriesFile; }
            set { _queriesFile = value; }
        }

        private string _vendorID = string.Empty;
        public string VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        /// <summary>
        /// Every profile starts with its own SqlSettings instance, so SQLSettings is not null
        /// unless a caller sets it to null.
        /// </summary>
        private SqlSettings _sqlSettings = new SqlSettings();
        public SqlSettings SQLSettings
        {
            get { return _sqlSettings; }
            set { _sqlSettings = value; }
        }

        private WebServiceCredentials _wsCreds = null;
        public WebServiceCredentials WSCredentials
        {
            get { return _wsCreds; }
            set { _wsCreds = value; }
        }

        private string _portalLicenseKey = string.Empty;
        public string PortalLicenseKey
        {
            get { return _portalLicenseKey; }
            set { _portalLicenseKey = value; }
        }

        private string _portalLicenseKeys = string.Empty;
        public string PortalLicenseKeys
        {
            get { return _portalLicenseKeys; }
            set { _portalLicenseKeys = value; }
        }

        /// <summary>
        /// Defaults to true, so a new profile points ActiveUrl at the primary URL.
        /// </summary>
        private bool _usePrimaryUrl = true;
        public bool UsePrimarySite
        {
            get { return _usePrimaryUrl; }
            set { _usePrimaryUrl = value; }
        }

        /// <summary>
        /// The database server, name and user defaults apply until overwritten; the password starts
        /// empty.
        /// </summary>
        private string _dbServer = "localhost";
        public string DbServer
        {
            get { return _dbServer; }
            set { _dbServer = value; }
        }

        private string _dbName = "lmcservice";
        public string DbName
        {
            get { return _dbName; }
            set { _dbName = value; }
        }

        private string _dbUser = "lmcsqluser";
        public string DbUser
        {
            get { return _dbUser; }
            set { _dbUser = value; }
        }

        private string _dbPassword = string.Empty;
        public string DbPassword
        {
            get { return _dbPassword; }
            set { _dbPassword = value; }
        }

        /// <summary>
        /// Stored as a plain int rather than the enum, so any value is accepted, not only the five
        /// defined levels; the default is Warning, which is 3.
        /// </summary>
        private int _loggingLevel = (int)ELoggingLevel.Warning;
        public int LoggingLevel
        {
            get { return _loggingLevel; }
            set { _loggingLevel = value; }
        }

        private bool _enabled = true;
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>
        /// Both license key group sizes default to 5. The class does not check that the group size
        /// stays within the maximum.
        /// </summary>
        private int _licenseKeyFormatGroupSize = 5;
        public int LicenseKeyFormatGroupSize
        {
            get { return _licenseKeyFormatGroupSize; }
            set { _licenseKeyFormatGroupSize = value; }
        }

        private int _licenseKeyFormatMaxGroupSize = 5;
        public int LicenseKeyFormatMaxGroupSize
        {
            get { return _licenseKeyFormatMaxGroupSize; }
            set { _licenseKeyFormatMaxGroupSize = value; }
        }

        /// <summary>
        /// Defaults to 30.
        /// </summary>
        private int _deleteLogsAfterXDays = 30;
        public int DeleteLogsAfterXDays
        {
            get { return _deleteLogsAfterXDays; }
            set { _deleteLogsAfterXDays = value; }
        }

        private string _emailTemplatesFolder = string.Empty;
        public string EmailTemplatesFolder
        {
            get { return _emailTemplatesFolder; }
            set { _emailTemplatesFolder = value; }
        }

        private string _recaptchaSiteKey = string.Empty;
        public string RecaptchaSiteKey
        {
            get { return _recaptchaSiteKey; }
            set { _recaptchaSiteKey = value; }
        }

        private string _recaptchaSecretKey = string.Empty;
        public string RecaptchaSecretKey
        {
            get { return _recaptchaSecretKey; }
            set { _recaptchaSecretKey = value; }
        }

        /// <summary>
        /// An auto-property with no default, so it stays null unless set or copied from another
        /// profile.
        /// </summary>
        public string Guid { get; set; }

        private string _customerPortalAPIUrl = string.Empty;
        public string CustomerPortalAPIUrl
        {
            get { return _customerPortalAPIUrl; }
            set { _customerPortalAPIUrl = value; }
        }

        private string _customerPortalAppUrl = string.Empty;
        public string CustomerPortalAppUrl
        {
            get { return _customerPortalAppUrl; }
            set { _customerPortalAppUrl = value; }
        }

        private string _customerSiteUrl = string.Empty;
        public string CustomerSiteUrl
        {
            get { return _customerSiteUrl; }
            set { _customerSiteUrl = value; }
        }

        private string _googleClientID = string.Empty;
        public string GoogleClientID
        {
            get { return _googleClientID; }
            set { _googleClientID = value; }
        }

        private string _facebookAppID = string.Empty;
        public string FacebookAppID
        {
            get { return _facebookAppID; }
            set { _facebookAppID = value; }
        }

        private string _azureClientID = string.Empty;
        public string AzureClientID
        {
            get { return _azureClientID; }
            set { _azureClientID = value; }
        }

        /// <summary>
        /// Filled from QlmAssemblyVersion.Get() each time a profile is constructed; the copy
        /// constructor then replaces it with the source's value.
        /// </summary>
        private string _qlmVersion = QlmAssemblyVersion.Get();
        public string QlmVersion
        {
            get { return _qlmVersion; }
            set { _qlmVersion = value; }
        }

        #endregion
    }
}
