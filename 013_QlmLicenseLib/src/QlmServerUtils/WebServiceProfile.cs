/*
 * Holds the settings of one web service profile: its URLs, encryption keys, database connection
 * values, portal and sign-in identifiers, logging level and license key format. A profile starts
 * from the field defaults below, or from another profile through the copy constructor, which
 * carries every field across. Most members are plain get/set properties with no checks. ActiveUrl
 * picks between the disaster recovery URL and a URL built from the whole profile by
 * ServiceUtils.GetFullUrlString, depending on UsePrimarySite. Sorting goes through CompareTo,
 * which compares the profile names returned by ToString.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using QlmLicenseLib;

namespace QlmServerUtils
{
    /// <summary>
    /// Implements IComparable so collections of profiles can be sorted by name.
    /// </summary>
    public class WebServiceProfile : IComparable
    {
        private const string THIS_CLASS = "WebServiceProfile";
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
        /// Each new profile gets its own SqlSettings instance. The copy constructor assigns the
        /// source's instance instead of creating one.
        /// </summary>
        private QlmDbUtils.SqlSettings sqlSettings = new QlmDbUtils.SqlSettings();
        private WebServiceCredentials webCredentials;
        private string portalLicenseKey = string.Empty;
        private string portalLicenseKeys = string.Empty;
        private string brandingFile = string.Empty;
        private bool usePrimarySite=true;
        private string dbServer = "SQLServerInstanceName.database.windows.net";
        private string dbName = "NAME";
        private string dbUser = "USER";
        private string dbPassword = "PASSWORD";
		/// <summary>
		/// Stored as an int, not as the enum, so it holds the numeric value of
		/// ELoggingLevel.Warning, which is 3.
		/// </summary>
		private int loggingLevel = (int)ELoggingLevel.Warning;
		private bool enabled=true;
		private string emailTemplatesFolder=string.Empty;
		/// <summary>
		/// Both group size fields start at 5.
		/// </summary>
		private int licenseKeyFormatGroupSize=5;
		private int licenseKeyFormatMaxGroupSize=5;
		/// <summary>
		/// Defaults to 30 days.
		/// </summary>
		private int deleteLogsAfterXDays=30;
		private string recaptchaSiteKey=string.Empty;
		private string recaptchaSecretKey=string.Empty;
		private string customerPortalAPIUrl=string.Empty;
		private string customerPortalAppUrl=string.Empty;
		private string customerSiteUrl=string.Empty;
		private string googleClientID=string.Empty;
		private string facebookAppID=string.Empty;
		private string azureClientID=string.Empty;
		private string qlmVersion="20.1";

        /// <summary>
        /// Creates the credentials object so that WSCredentials is not null on a new profile. The
        /// copy constructor relies on this because it calls Copy on the source's credentials.
        /// </summary>
        public WebServiceProfile()
        {
            webCredentials = new WebServiceCredentials();
        }

        /// <summary>
        /// Throws NullReferenceException if source is null or its webCredentials was set to null.
        /// Strings are assigned directly, while the credentials are duplicated through their own
        /// Copy method.
        /// </summary>
        public WebServiceProfile(WebServiceProfile source)
        {
            name = source.name;
            url = source.url;
            disasterRecoveryUrl = source.disasterRecoveryUrl;
            communicationEncryptionKey = source.communicationEncryptionKey;
            adminEncryptionKey = source.adminEncryptionKey;
            dataEncryptionKey = source.dataEncryptionKey;
            dbEngine = source.dbEngine;
            productsFile = source.productsFile;
            affiliatesFile = source.affiliatesFile;
            queriesFile = source.queriesFile;
            vendorID = source.vendorID;
            sqlSettings = source.sqlSettings;
            webCredentials = source.webCredentials.Copy();
            portalLicenseKey = source.portalLicenseKey;
			portalLicenseKeys = source.portalLicenseKeys;
            brandingFile = source.brandingFile;
            usePrimarySite = source.usePrimarySite;
            dbServer = source.dbServer;
            dbName = source.dbName;
            dbUser = source.dbUser;
            dbPassword = source.dbPassword;
            loggingLevel=source.loggingLevel;
			enabled=source.enabled;
			// string.Copy throws ArgumentNullException when given null. The field starts as
			// string.Empty, but a null assigned through EmailTemplatesFolder would make copying
			// that profile fail here.
			emailTemplatesFolder=string.Copy(source.emailTemplatesFolder);
			licenseKeyFormatGroupSize=source.licenseKeyFormatGroupSize;
			licenseKeyFormatMaxGroupSize=source.licenseKeyFormatMaxGroupSize;
			deleteLogsAfterXDays=source.deleteLogsAfterXDays;
            // The copy keeps the same Guid as its source, so both profiles carry one identifier.
            guid = source.guid;
            customerPortalAPIUrl=source.customerPortalAPIUrl;
            customerPortalAppUrl=source.customerPortalAppUrl;
            customerSiteUrl=source.customerSiteUrl;
            recaptchaSiteKey=source.recaptchaSiteKey;
            recaptchaSecretKey=source.recaptchaSecretKey;
            googleClientID=source.googleClientID;
            facebookAppID=source.facebookAppID;
            azureClientID=source.azureClientID;
            qlmVersion=source.qlmVersion;
        }

		#region IComparable Members

		/// <summary>
		/// Orders by the names returned by ToString, using Comparer.Default's culture-sensitive
		/// string comparison. A profile with a null name sorts before any named one, and two null
		/// names compare equal. A null other throws.
		/// </summary>
		public int CompareTo(object other)
		{
			return Comparer.Default.Compare(this.ToString(),other.ToString());
		}

		#endregion

    /// <summary>
    /// Returns the name and nothing else, which is null until Name is set. CompareTo depends on
    /// this.
    /// </summary>
    public override string ToString()
    {
        return name;
    }

    public string Name
    {
      get{ return this.name;}
      set{this.name = value;}
    }

    public string Url
    {
      get{ return this.url;}
      set{this.url = value;}
    }

    public string DisasterRecoveryUrl
    {
      get{ return this.disasterRecoveryUrl;}
      set{this.disasterRecoveryUrl = value;}
    }

    /// <summary>
    /// Only read here, never stored.
    /// </summary>
    public string ActiveUrl
    {
        get
        {
            // When the primary site is off, the disaster recovery URL is returned as it was
            // stored, without passing through GetFullUrlString.
            if (!usePrimarySite)
                return disasterRecoveryUrl;

            // Hands the whole profile to the helper, so the result may depend on fields other than
            // Url.
            return QlmDoNetLib.ServiceUtils.GetFullUrlString(this);
        }
    }

    public string CommunicationEncryptionKey
    {
      get{ return this.communicationEncryptionKey;}
      set{this.communicationEncryptionKey = value;}
    }

    public string AdminEncryptionKey
    {
      get{ return this.adminEncryptionKey;}
      set{this.adminEncryptionKey = value;}
    }

    public string DataEncryptionKey
    {
      get{ return this.dataEncryptionKey;}
      set{this.dataEncryptionKey = value;}
    }

    public string DbEngine
    {
      get{ return this.dbEngine;}
      set{this.dbEngine = value;}
    }

    public string ProductsFile
    {
      get{ return this.productsFile;}
      set{this.productsFile = value;}
    }

    public string AffiliatesFile
    {
      get{ return this.affiliatesFile;}
      set{this.affiliatesFile = value;}
    }

    public string QueriesFile
    {
      get{ return this.queriesFile;}
      set{this.queriesFile = value;}
    }

    public string VendorID
    {
      get{ return this.vendorID;}
      set{this.vendorID = value;}
    }

    public QlmDbUtils.SqlSettings SQLSettings
    {
      get{ return this.sqlSettings;}
      set{this.sqlSettings = value;}
    }

    /// <summary>
    /// Setting this to null makes a later copy of this profile throw in the copy constructor.
    /// </summary>
    public WebServiceCredentials WSCredentials
    {
      get{ return this.webCredentials;}
      set{this.webCredentials = value;}
    }

    public string PortalLicenseKey
    {
      get{ return this.portalLicenseKey;}
      set{this.portalLicenseKey = value;}
    }

    public string PortalLicenseKeys
    {
      get{ return this.portalLicenseKeys;}
      set{this.portalLicenseKeys = value;}
    }

    /// <summary>
    /// Chooses which branch ActiveUrl takes. It starts true, so a new profile uses the primary
    /// site.
    /// </summary>
    public bool UsePrimarySite
    {
      get{ return this.usePrimarySite;}
      set{this.usePrimarySite = value;}
    }

    public string DbServer
    {
      get{ return this.dbServer;}
      set{this.dbServer = value;}
    }

    public string DbName
    {
      get{ return this.dbName;}
      set{this.dbName = value;}
    }

    public string DbUser
    {
      get{ return this.dbUser;}
      set{this.dbUser = value;}
    }

    public string DbPassword
    {
      get{ return this.dbPassword;}
      set{this.dbPassword = value;}
    }

    /// <summary>
    /// Accepts any int. The values that match ELoggingLevel are 0, 1, 3, 7 and 15.
    /// </summary>
    public int LoggingLevel
    {
      get{ return this.loggingLevel;}
      set{this.loggingLevel = value;}
    }

    public bool Enabled
    {
      get{ return this.enabled;}
      set{this.enabled = value;}
    }

    /// <summary>
    /// The setter stores the value as given, with no range check and no comparison against
    /// LicenseKeyFormatMaxGroupSize.
    /// </summary>
    public int LicenseKeyFormatGroupSize
    {
      get{ return this.licenseKeyFormatGroupSize;}
      set{this.licenseKeyFormatGroupSize = value;}
    }

    public int LicenseKeyFormatMaxGroupSize
    {
      get{ return this.licenseKeyFormatMaxGroupSize;}
      set{this.licenseKeyFormatMaxGroupSize = value;}
    }

    public int DeleteLogsAfterXDays
    {
      get{ return this.deleteLogsAfterXDays;}
      set{this.deleteLogsAfterXDays = value;}
    }

    public string EmailTemplatesFolder
    {
      get{ return this.emailTemplatesFolder;}
      set{this.emailTemplatesFolder = value;}
    }

    public string RecaptchaSiteKey
    {
      get{ return this.recaptchaSiteKey;}
      set{this.recaptchaSiteKey = value;}
    }

    public string RecaptchaSecretKey
    {
      get{ return this.recaptchaSecretKey;}
      set{this.recaptchaSecretKey = value;}
    }

    /// <summary>
    /// A string, not a System.Guid, and null until it is set.
    /// </summary>
    public string Guid
    {
      get{ return this.guid;}
      set{this.guid = value;}
    }

    public string CustomerPortalAPIUrl
    {
      get{ return this.customerPortalAPIUrl;}
      set{this.customerPortalAPIUrl = value;}
    }

    public string CustomerPortalAppUrl
    {
      get{ return this.customerPortalAppUrl;}
      set{this.customerPortalAppUrl = value;}
    }

    public string CustomerSiteUrl
    {
      get{ return this.customerSiteUrl;}
      set{this.customerSiteUrl = value;}
    }

    public string GoogleClientID
    {
      get{ return this.googleClientID;}
      set{this.googleClientID = value;}
    }

    public string FacebookAppID
    {
      get{ return this.facebookAppID;}
      set{this.facebookAppID = value;}
    }

    public string AzureClientID
    {
      get{ return this.azureClientID;}
      set{this.azureClientID = value;}
    }

    public string QlmVersion
    {
      get{ return this.qlmVersion;}
      set{this.qlmVersion = value;}
    }

    /// <summary>
    /// Each level adds one bit to the level below it: Error is 1, Warning 3, Informational 7 and
    /// Verbose 15. For example, a bitwise test for the Error bit, (level &amp; 1) != 0, holds for
    /// Warning (3 &amp; 1 = 1) and for every higher level.
    /// </summary>
    public enum ELoggingLevel
    {
        None = 0,
        Error = 1,
        Warning = 1+2,
        Informational = 1+2+4,
        Verbose = 1+2+4+8
    }
  }
}
