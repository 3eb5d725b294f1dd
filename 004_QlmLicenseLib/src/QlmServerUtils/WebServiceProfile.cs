/*
 * Holds the settings of one web service profile as a mutable property bag: service URLs,
 * encryption keys, database connection values, portal license keys, logging and key-format
 * options, and third-party sign-in identifiers. The parameterless constructor relies on field
 * initializers for its defaults and only creates the credentials object, while the copy
 * constructor takes every field from another profile. ActiveUrl chooses between the primary and
 * disaster-recovery URL according to UsePrimarySite. Profiles sort by name because CompareTo
 * compares the ToString results.
 */
using System;
using IsUtils;
using QlmDbUtils;
using System.Collections;
using QlmLicenseLib;
using System.Xml.Serialization;

namespace QlmServerUtils
{
    /// <summary>
    /// Implements IComparable so profile lists can be sorted; the comparison uses only the value
    /// returned by ToString, which is the name.
    /// </summary>
    public class WebServiceProfile : IComparable
    {
        #region Private Members

        const string fileName = "WebServiceProfile";
        private string _Name;
        private string _Guid;
        /// <summary>
        /// Starts as an empty string rather than null, so a new profile's ActiveUrl returns ""
        /// while the primary site is selected; _DisasterRecoveryUrl has no initializer and stays
        /// null until it is set.
        /// </summary>
        string _Url = string.Empty;
        private string _DisasterRecoveryUrl;
        private string _ldsCommunicationKey;
        private string _ldsAdminKey;
        private string _ldsDataKey;
        private string _IsDbEngine;
        private string _ProductsFile = string.Empty;
        private string _AffiliatesFile = string.Empty;
        private string _QueriesFile = string.Empty;
        private string _VendorID = string.Empty;
        SqlSettings _SQLSettings = new SqlSettings();
        private WebServiceCredentials _WSCredentials;
        private string _PortalLicenseKey = string.Empty;
        private string _PortalLicenseKeys = string.Empty;
        /// <summary>
        /// Defaults to true, so ActiveUrl returns the primary Url until this is switched off.
        /// </summary>
        private bool _UsePrimarySite = true;
        /// <summary>
        /// Database connection defaults used by the parameterless constructor; the copy constructor
        /// replaces them with the source profile's values.
        /// </summary>
        private string _dbServer = "mssql";
        private string _dbName = "QlmRecords";
        private string _dbUser = "QlmRecords";
        private string _dbPassword = "sa";
        /// <summary>
        /// Backing field of the LoggingLevel property; its default of 3 equals
        /// ELoggingLevel.Warning.
        /// </summary>
        private int _MaxExecLogs = 3;
        bool _enabled = true;
        private string _EmailTemplatesFolder = string.Empty;
        /// <summary>
        /// Both key-format sizes default to 5, and the setters store any int as given, with no
        /// check that the group size stays within the maximum.
        /// </summary>
        private int _LicenseKeyFormatGroupSize = 5;
        private int _LicenseKeyFormatMaxGroupSize = 5;
        private int _DeleteLogsAfterXDays = 30;
        private string _RecaptchaSiteKey = string.Empty;
        private string _RecaptchaSecretKey = string.Empty;
        private string _CustomerPortalAPIUrl = string.Empty;
        private string _CustomerPortalAppUrl = string.Empty;
        private string _CustomerSiteUrl = string.Empty;
        private string _GoogleClientID = string.Empty;
        private string _FacebookAppID = string.Empty;
        private string _AzureClientID = string.Empty;
        /// <summary>
        /// Taken from DefaultWSProfile.LatestAppVersion when the object is created, so a new
        /// profile carries that version until QlmVersion is set.
        /// </summary>
        private string _qlmVersion = DefaultWSProfile.LatestAppVersion;
        #endregion

        #region Public Properties

        /// <summary>
        /// Only the credentials object is created here. All other fields keep their initializer
        /// values, which leaves Name, Guid, DisasterRecoveryUrl, DbEngine and the three encryption
        /// keys null.
        /// </summary>
        public WebServiceProfile()
        {
            _WSCredentials = new WebServiceCredentials();
        }

        /// <summary>
        /// Copies every field of source, so source must not be null; with a null source, the first
        /// field access throws a NullReferenceException.
        /// </summary>
        public WebServiceProfile(WebServiceProfile source)
        {
            _Name = source._Name;
            _Url = source._Url;
            _DisasterRecoveryUrl = source._DisasterRecoveryUrl;
            _ldsCommunicationKey = source._ldsCommunicationKey;
            _ldsAdminKey = source._ldsAdminKey;
            _ldsDataKey = source._ldsDataKey;
            _IsDbEngine = source._IsDbEngine;
            _ProductsFile = source._ProductsFile;
            _AffiliatesFile = source._AffiliatesFile;
            _QueriesFile = source._QueriesFile;
            _VendorID = source._VendorID;
            // The SQL settings are assigned straight from the source field. The credentials, by
            // contrast, are passed to a WebServiceCredentials constructor that takes the source's
            // instance, so a copied profile gets its own credentials object.
            _SQLSettings = source._SQLSettings;
            _PortalLicenseKey = source._PortalLicenseKey;
            _PortalLicenseKeys = source._PortalLicenseKeys;
            _UsePrimarySite = source._UsePrimarySite;
            _LicenseKeyFormatGroupSize = source._LicenseKeyFormatGroupSize;
            _LicenseKeyFormatMaxGroupSize = source._LicenseKeyFormatMaxGroupSize;
            _dbServer = source._dbServer;
            _dbName = source._dbName;
            _dbUser = source._dbUser;
            _dbPassword = source._dbPassword;
            _MaxExecLogs = source._MaxExecLogs;
            _DeleteLogsAfterXDays = source._DeleteLogsAfterXDays;
            _enabled = source._enabled;
            _EmailTemplatesFolder = source._EmailTemplatesFolder;
            _RecaptchaSiteKey = source._RecaptchaSiteKey;
            _RecaptchaSecretKey = source._RecaptchaSecretKey;
            _WSCredentials = new WebServiceCredentials(source._WSCredentials);
            _Guid = source._Guid;
            _CustomerPortalAPIUrl = source._CustomerPortalAPIUrl;
            _CustomerPortalAppUrl = source._CustomerPortalAppUrl;
            _CustomerSiteUrl = source._CustomerSiteUrl;
            _GoogleClientID = source._GoogleClientID;
            _FacebookAppID = source._FacebookAppID;
            _AzureClientID = source._AzureClientID;
            _qlmVersion = source._qlmVersion;
        }

        /// <summary>
        /// Each level sets one more low bit than the level before it: 1, 3 (binary 11), 7 (111) and
        /// 15 (1111). A higher level therefore contains every bit of the lower ones; for example,
        /// Informational &amp; Warning is 7 &amp; 3, which equals 3.
        /// </summary>
        public enum ELoggingLevel
        {
            None = 0,

            Error = 1,

            Warning = 3,

            Informational = 7,

            Verbose = 15,
        }

        /// <summary>
        /// Compares the two names with Comparer.Default, which orders strings by the current
        /// culture and puts a null name before any non-null one. other can be any object because
        /// only its ToString result is used, and a null other throws a NullReferenceException.
        /// </summary>
        public int CompareTo(object other)
        {
            return System.Collections.Comparer.Default.Compare(ToString(), other.ToString());
        }

        /// <summary>
        /// Returns the raw name, which is null for a profile whose name was never set; CompareTo
        /// and list displays rely on this value.
        /// </summary>
        public override string ToString()
        {
            return _Name;
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Url
        {
            get { return _Url; }
            set { _Url = value; }
        }
        public string DisasterRecoveryUrl
        {
            get { return _DisasterRecoveryUrl; }
            set { _DisasterRecoveryUrl = value; }
        }
        /// <summary>
        /// Read-only and derived on each call. If UsePrimarySite is false, it returns
        /// DisasterRecoveryUrl even when that value is null; it does not fall back to Url.
        /// </summary>
        public string ActiveUrl
        {
            get
            {
                if (_UsePrimarySite)
                    return Url;
                else
                    return _DisasterRecoveryUrl;
            }
        }

        public string CommunicationEncryptionKey
        {
            get { return _ldsCommunicationKey; }
            set { _ldsCommunicationKey = value; }
        }
        public string AdminEncryptionKey
        {
            get { return _ldsAdminKey; }
            set { _ldsAdminKey = value; }
        }
        public string DataEncryptionKey
        {
            get { return _ldsDataKey; }
            set { _ldsDataKey = value; }
        }
        public string DbEngine
        {
            get { return _IsDbEngine; }
            set { _IsDbEngine = value; }
        }
        public string ProductsFile
        {
            get { return _ProductsFile; }
            set { _ProductsFile = value; }
        }
        public string AffiliatesFile
        {
            get { return _AffiliatesFile; }
            set { _AffiliatesFile = value; }
        }
        public string QueriesFile
        {
            get { return _QueriesFile; }
            set { _QueriesFile = value; }
        }
        public string VendorID
        {
            get { return _VendorID; }
            set { _VendorID = value; }
        }
        public SqlSettings SQLSettings
        {
            get { return _SQLSettings; }
            set { _SQLSettings = value; }
        }
        public WebServiceCredentials WSCredentials
        {
            get { return _WSCredentials; }
            set { _WSCredentials = value; }
        }
        public string PortalLicenseKey
        {
            get { return _PortalLicenseKey; }
            set { _PortalLicenseKey = value; }
        }
        public string PortalLicenseKeys
        {
            get { return _PortalLicenseKeys; }
            set { _PortalLicenseKeys = value; }
        }
        public bool UsePrimarySite
        {
            get { return _UsePrimarySite; }
            set { _UsePrimarySite = value; }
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
        /// Exposed as an int rather than as ELoggingLevel, so callers cast when they compare it
        /// with the enum values; the setter applies no range check.
        /// </summary>
        public int LoggingLevel
        {
            get { return _MaxExecLogs; }
            set { _MaxExecLogs = value; }
        }
        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
        public int LicenseKeyFormatGroupSize
        {
            get { return _LicenseKeyFormatGroupSize; }
            set { _LicenseKeyFormatGroupSize = value; }
        }
        public int LicenseKeyFormatMaxGroupSize
        {
            get { return _LicenseKeyFormatMaxGroupSize; }
            set { _LicenseKeyFormatMaxGroupSize = value; }
        }
        /// <summary>
        /// Defaults to 30, and the setter stores any int as given.
        /// </summary>
        public int DeleteLogsAfterXDays
        {
            get { return _DeleteLogsAfterXDays; }
            set { _DeleteLogsAfterXDays = value; }
        }
        public string EmailTemplatesFolder
        {
            get { return _EmailTemplatesFolder; }
            set { _EmailTemplatesFolder = value; }
        }
        /// <summary>
        /// The key is essentially a Globally Unique ID, used as a lock, so that any previously published copies of DefaultWSProfile.cs 
        /// class cannot communicate with the server. Only newint ones can. Until this becomes available for public release, keep this value unchanged. 
        /// </summary>
        public string Guid
        {
            get { return _Guid; }
            set { _Guid = value; }
        }
        public string RecaptchaSiteKey
        {
            get { return _RecaptchaSiteKey; }
            set { _RecaptchaSiteKey = value; }
        }
        public string RecaptchaSecretKey
        {
            get { return _RecaptchaSecretKey; }
            set { _RecaptchaSecretKey = value; }
        }
        public string CustomerPortalAPIUrl
        {
            get { return _CustomerPortalAPIUrl; }
            set { _CustomerPortalAPIUrl = value; }
        }
        public string CustomerPortalAppUrl
        {
            get { return _CustomerPortalAppUrl; }
            set { _CustomerPortalAppUrl = value; }
        }
        public string CustomerSiteUrl
        {
            get { return _CustomerSiteUrl; }
            set { _CustomerSiteUrl = value; }
        }
        public string GoogleClientID
        {
            get { return _GoogleClientID; }
            set { _GoogleClientID = value; }
        }
        public string FacebookAppID
        {
            get { return _FacebookAppID; }
            set { _FacebookAppID = value; }
        }
        public string AzureClientID
        {
            get { return _AzureClientID; }
            set { _AzureClientID = value; }
        }
        public string QlmVersion
        {
            get { return _qlmVersion; }
            set { _qlmVersion = value; }
        }
        #endregion
    }
}
