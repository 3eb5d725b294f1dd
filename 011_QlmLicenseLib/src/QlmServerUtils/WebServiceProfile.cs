/*
 * Describes one web service profile: its name and id, primary and disaster-recovery URLs,
 * encryption keys, database connection details, portal, captcha and sign-in identifiers, and
 * logging and key-format settings. A new profile starts from the field initializers at the bottom,
 * and the parameterless constructor adds a fresh credentials object. The copy constructor
 * overwrites every value with those of another profile. ActiveUrl chooses between the two URLs
 * from UsePrimarySite, and profiles print and compare by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QlmLicenseLib;
using QlmDbUtils;

namespace QlmServerUtils
{
    public class WebServiceProfile : IComparable
    {
        private const string CLASSNAME = nameof(WebServiceProfile);

        /// <summary>
        /// Each level's value contains the bits of every lower level: Error 1, Warning 3,
        /// Informational 7, Verbose 15. A test such as (level &amp; 2) != 0 is therefore true for
        /// Warning and every level above it.
        /// </summary>
        public enum ELoggingLevel
        {
            None = 0,
            Error = 1,
            Warning = 2 + 1,
            Informational = 4 + 2 + 1,
            Verbose = 8 + 4 + 2 + 1
        }

        /// <summary>
        /// The credentials field has no initializer, so this constructor is where a new profile
        /// gets a non-null credentials object.
        /// </summary>
        public WebServiceProfile()
        {
            this.wsCredentials = new WebServiceCredentials();
        }

        /// <summary>
        /// Field initializers run before this body, so every default is replaced by the source's
        /// value. A null source, or a source whose WSCredentials is null, throws here.
        /// </summary>
        public WebServiceProfile(WebServiceProfile source)
        {
            name = source.name;
            guid = source.guid;
            url = source.url;
            disasterRecoveryUrl = source.disasterRecoveryUrl;
            communicationEncryptionKey = source.communicationEncryptionKey;
            adminEncryptionKey = source.adminEncryptionKey;
            dataEncryptionKey = source.dataEncryptionKey;
            dbEngine = source.dbEngine;
            ProductsFile = source.ProductsFile;
            AffiliatesFile = source.AffiliatesFile;
            QueriesFile = source.QueriesFile;
            VendorID = source.VendorID;
            // The settings object is assigned, not copied. If SqlSettings is a class, both
            // profiles then hold the same instance.
            SQLSettings = source.SQLSettings;
            // Credentials go through Copy instead of sharing the source's reference.
            wsCredentials = source.WSCredentials.Copy();
            PortalLicenseKey = source.PortalLicenseKey;
            PortalLicenseKeys = source.PortalLicenseKeys;
            UsePrimarySite = source.UsePrimarySite;
            DbServer = source.DbServer;
            DbName = source.DbName;
            DbUser = source.DbUser;
            DbPassword = source.DbPassword;
            LoggingLevel = source.LoggingLevel;
            Enabled = source.Enabled;
            EmailTemplatesFolder = source.EmailTemplatesFolder;
            LicenseKeyFormatGroupSize = source.LicenseKeyFormatGroupSize;
            LicenseKeyFormatMaxGroupSize = source.LicenseKeyFormatMaxGroupSize;
            DeleteLogsAfterXDays = source.DeleteLogsAfterXDays;
            RecaptchaSiteKey = source.RecaptchaSiteKey;
            RecaptchaSecretKey = source.RecaptchaSecretKey;
            CustomerPortalAPIUrl = source.CustomerPortalAPIUrl;
            CustomerPortalAppUrl = source.CustomerPortalAppUrl;
            CustomerSiteUrl = source.CustomerSiteUrl;
            GoogleClientID = source.GoogleClientID;
            FacebookAppID = source.FacebookAppID;
            AzureClientID = source.AzureClientID;
            QlmVersion = source.QlmVersion;
        }

        /// <summary>
        /// Compares names through ToString using the current culture, so "Alpha" sorts before
        /// "Beta". A profile with a null name sorts before any named one. A null argument throws
        /// when ToString is called on it.
        /// </summary>
        public int CompareTo(object other)
        {
            return Comparer.Default.Compare(this.ToString(), other.ToString());
        }

        /// <summary>
        /// Returns the name as is, which is null for a new profile whose name was never set.
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        public string Url
        {
            get { return this.url; }
            set { this.url = value; }
        }

        public string DisasterRecoveryUrl
        {
            get { return this.disasterRecoveryUrl; }
            set { this.disasterRecoveryUrl = value; }
        }

        public string ActiveUrl
        {
            get
            {
                // UsePrimarySite defaults to true, so this returns Url unless the flag is turned
                // off. There is no fallback: if the chosen URL is null or empty, that value is
                // returned.
                return (UsePrimarySite) ? Url : DisasterRecoveryUrl;
            }
        }

        public string CommunicationEncryptionKey
        {
            get { return this.communicationEncryptionKey; }
            set { this.communicationEncryptionKey = value; }
        }

        public string AdminEncryptionKey
        {
            get { return this.adminEncryptionKey; }
            set { this.adminEncryptionKey = value; }
        }

        public string DataEncryptionKey
        {
            get { return this.dataEncryptionKey; }
            set { this.dataEncryptionKey = value; }
        }

        public string DbEngine
        {
            get { return this.dbEngine; }
            set { this.dbEngine = value; }
        }

        public string ProductsFile
        {
            get { return this.productsFile; }
            set { this.productsFile = value; }
        }

        public string AffiliatesFile
        {
            get { return this.affiliatesFile; }
            set { this.affiliatesFile = value; }
        }

        public string QueriesFile
        {
            get { return this.queriesFile; }
            set { this.queriesFile = value; }
        }

        public string VendorID
        {
            get { return this.vendorID; }
            set { this.vendorID = value; }
        }

        public SqlSettings SQLSettings
        {
            get { return this.sqlSettings; }
            set { this.sqlSettings = value; }
        }

        public WebServiceCredentials WSCredentials
        {
            get { return wsCredentials; }
            set { wsCredentials = value; }
        }

        public string PortalLicenseKey
        {
            get { return this.portalLicenseKey; }
            set { this.portalLicenseKey = value; }
        }

        public string PortalLicenseKeys
        {
            get { return this.portalLicenseKeys; }
            set { this.portalLicenseKeys = value; }
        }

        public bool UsePrimarySite
        {
            get { return this.usePrimarySite; }
            set { this.usePrimarySite = value; }
        }

        public string DbServer
        {
            get { return this.dbServer; }
            set { this.dbServer = value; }
        }

        public string DbName
        {
            get { return this.dbName; }
            set { this.dbName = value; }
        }

        public string DbUser
        {
            get { return this.dbUser; }
            set { this.dbUser = value; }
        }

        public string DbPassword
        {
            get { return this.dbPassword; }
            set { this.dbPassword = value; }
        }

        /// <summary>
        /// Held as a plain int rather than ELoggingLevel, so any integer can be stored. The values
        /// of the enum above are the ones it defines.
        /// </summary>
        public int LoggingLevel
        {
            get { return this.loggingLevel; }
            set { this.loggingLevel = value; }
        }
 
        public bool Enabled
        {
            get { return this.enabled; }
            set { this.enabled = value; }
        }

        public int LicenseKeyFormatGroupSize
        {
            get { return this.licenseKeyFormatGroupSize; }
            set { this.licenseKeyFormatGroupSize = value; }
        }

        public int LicenseKeyFormatMaxGroupSize
        {
            get { return this.licenseKeyFormatMaxGroupSize; }
            set { this.licenseKeyFormatMaxGroupSize = value; }
        }

        public int DeleteLogsAfterXDays
        {
            get { return this.deleteLogsAfterXDays; }
            set { this.deleteLogsAfterXDays = value; }
        }

        public string EmailTemplatesFolder
        {
            get { return this.emailTemplatesFolder; }
            set { this.emailTemplatesFolder = value; }
        }

        public string RecaptchaSiteKey
        {
            get { return this.recaptchaSiteKey; }
            set { this.recaptchaSiteKey = value; }
        }

        public string RecaptchaSecretKey
        {
            get { return this.recaptchaSecretKey; }
            set { this.recaptchaSecretKey = value; }
        }

        public string Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        public string CustomerPortalAPIUrl
        {
            get { return this.customerPortalAPIUrl; }
            set { this.customerPortalAPIUrl = value; }
        }

        public string CustomerPortalAppUrl
        {
            get { return this.customerPortalAppUrl; }
            set { this.customerPortalAppUrl = value; }
        }

        public string CustomerSiteUrl
        {
            get { return this.customerSiteUrl; }
            set { this.customerSiteUrl = value; }
        }

        public string GoogleClientID
        {
            get { return this.googleClientID; }
            set { this.googleClientID = value; }
        }

        public string FacebookAppID
        {
            get { return this.facebookAppID; }
            set { this.facebookAppID = value; }
        }

        public string AzureClientID
        {
            get { return this.azureClientID; }
            set { this.azureClientID = value; }
        }

        public string QlmVersion
        {
            get { return this.qlmVersion; }
            set { this.qlmVersion = value; }
        }

        /// <summary>
        /// Name, guid, URLs, encryption keys and dbEngine have no initializer and start as null.
        /// Most other strings start empty, so checks on a new profile must tell these two groups
        /// apart.
        /// </summary>
        private string name;
        private string guid;
        private string url;
        private string disasterRecoveryUrl;
        private string communicationEncryptionKey;
        private string adminEncryptionKey;
        private string dataEncryptionKey;
        private string dbEngine;
        private string productsFile = string.Empty;
        private string affiliatesFile = string.Empty;
        private string queriesFile = string.Empty;
        private string vendorID = string.Empty;
        /// <summary>
        /// Every new profile gets its own settings object through this initializer. The copy
        /// constructor replaces it with the source's reference.
        /// </summary>
        private SqlSettings sqlSettings = new SqlSettings();
        private string dbServer = string.Empty;
        private string dbName = string.Empty;
        private string dbUser = string.Empty;
        private string dbPassword = string.Empty;
        /// <summary>
        /// True means requests go to Url. False switches ActiveUrl to the disaster-recovery URL.
        /// </summary>
        private bool usePrimarySite = true;
        private string portalLicenseKey = string.Empty;
        private string portalLicenseKeys = string.Empty;
        private string emailTemplatesFolder = string.Empty;
        /// <summary>
        /// 3 equals ELoggingLevel.Warning, so a new profile records errors and warnings.
        /// </summary>
        private int loggingLevel = 3;
        private bool enabled = true;
        /// <summary>
        /// Both key-format sizes default to 5. Nothing in this class checks that the group size
        /// stays within the maximum.
        /// </summary>
        private int licenseKeyFormatGroupSize = 5;
        private int licenseKeyFormatMaxGroupSize = 5;
        /// <summary>
        /// Thirty days unless changed. This class only stores the number and does not check it.
        /// </summary>
        private int deleteLogsAfterXDays = 30;
        private string recaptchaSiteKey = string.Empty;
        private string recaptchaSecretKey = string.Empty;
        private WebServiceCredentials wsCredentials;
        private string customerPortalAPIUrl = string.Empty;
        private string customerPortalAppUrl = string.Empty;
        private string customerSiteUrl = string.Empty;
        private string googleClientID = string.Empty;
        private string facebookAppID = string.Empty;
        private string azureClientID = string.Empty;
        private string qlmVersion = "20.1.26319.7";
    }
}
