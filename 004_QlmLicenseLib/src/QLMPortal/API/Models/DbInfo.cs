/*
 * Plain data record for database and product metadata: version strings, license keys, a logging
 * level and several nullable timestamps of when parts of the data were last updated.
 */
using System;

#nullable disable

namespace QLMPortal.API.Models
{
    public class DbInfo
    {
        public long ID { get; set; }
        public string DbVersion { get; set; }
        public string ProductVersion { get; set; }
        public DateTime? LastDbUpdate { get; set; }
        public DateTime? LastProductUpdate { get; set; }
        public DateTime? LastAffiliatesUpdate { get; set; }
        public string LicenseKey { get; set; }
        /// <summary>
        /// PortalLicenseKey and PortalLicenseKeys are separate string properties; nothing here
        /// derives one from the other.
        /// </summary>
        public string PortalLicenseKey { get; set; }
        /// <summary>
        /// Nullable long, so an unset logging level is null rather than zero.
        /// </summary>
        public long? LoggingLevel { get; set; }
        public string PortalLicenseKeys { get; set; }
        public DateTime? LastCustomersUpdate { get; set; }
        public DateTime? LastOrganizationsUpdate { get; set; }
        public DateTime? LastEmailTemplatesUpdate { get; set; }
    }
}
