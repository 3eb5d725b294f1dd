/*
 * Stores database and product information in a single record: version strings, key strings, a
 * logging level, and nullable timestamps for when different kinds of data were last updated. Every
 * accessor just reads or writes its field. Keeping these values consistent with each other is left
 * to the code that sets them.
 */
using System;

namespace QlmDbContext.Models
{

    public class DbInfo
    {

        long id;
        public long Id
        {
            get { return id; }
            set { id = value; }
        }


        /// <summary>
        /// Versions are text, so ordering them as strings compares character by character: "10.0"
        /// sorts before "9.0".
        /// </summary>
        string dbVersion;
        public string DbVersion
        {
            get { return dbVersion; }
            set { dbVersion = value; }
        }


        string productVersion;
        public string ProductVersion
        {
            get { return productVersion; }
            set { productVersion = value; }
        }


        DateTime? lastDbUpdate;
        public DateTime? LastDbUpdate
        {
            get { return lastDbUpdate; }
            set { lastDbUpdate = value; }
        }


        DateTime? lastProductUpdate;
        public DateTime? LastProductUpdate
        {
            get { return lastProductUpdate; }
            set { lastProductUpdate = value; }
        }


        DateTime? lastAffiliatesUpdate;
        public DateTime? LastAffiliatesUpdate
        {
            get { return lastAffiliatesUpdate; }
            set { lastAffiliatesUpdate = value; }
        }


        /// <summary>
        /// PortalLicenseKey and PortalLicenseKeys are two separate fields; writing one does not
        /// touch the other.
        /// </summary>
        string licenseKey;
        public string LicenseKey
        {
            get { return licenseKey; }
            set { licenseKey = value; }
        }


        string portalLicenseKey;
        public string PortalLicenseKey
        {
            get { return portalLicenseKey; }
            set { portalLicenseKey = value; }
        }


        /// <summary>
        /// Nullable long, so null (no level stored) is distinct from 0.
        /// </summary>
        long? loggingLevel;
        public long? LoggingLevel
        {
            get { return loggingLevel; }
            set { loggingLevel = value; }
        }


        string portalLicenseKeys;
        public string PortalLicenseKeys
        {
            get { return portalLicenseKeys; }
            set { portalLicenseKeys = value; }
        }


        /// <summary>
        /// As with the other Last...Update members, null here means no time has been recorded, not
        /// DateTime.MinValue.
        /// </summary>
        DateTime? lastCustomersUpdate;
        public DateTime? LastCustomersUpdate
        {
            get { return lastCustomersUpdate; }
            set { lastCustomersUpdate = value; }
        }


        DateTime? lastOrganizationsUpdate;
        public DateTime? LastOrganizationsUpdate
        {
            get { return lastOrganizationsUpdate; }
            set { lastOrganizationsUpdate = value; }
        }


        DateTime? lastEmailTemplatesUpdate;
        public DateTime? LastEmailTemplatesUpdate
        {
            get { return lastEmailTemplatesUpdate; }
            set { lastEmailTemplatesUpdate = value; }
        }


        /// <summary>
        /// A single string; any history format inside it is defined by the code that writes it.
        /// </summary>
        string dbVersionHistory;
        public string DbVersionHistory
        {
            get { return dbVersionHistory; }
            set { dbVersionHistory = value; }
        }


        DateTime? lastSearchesUpdate;
        public DateTime? LastSearchesUpdate
        {
            get { return lastSearchesUpdate; }
            set { lastSearchesUpdate = value; }
        }


    }

}
