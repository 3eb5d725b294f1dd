/*
 * Holds database and product metadata in public fields and fills them either from another instance
 * or from XML. InitFromXml deserializes the string into a NewDataSet wrapper, takes its DbInfo
 * element and hands it to Init, which copies each field onto this instance. The DateTime fields
 * stay at DateTime.MinValue until one of these methods sets them.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    public class DbInfo
    {
        public string DbVersion;
        public string ProductVersion;
        public DateTime LastDbUpdate;
        public DateTime LastProductUpdate;
        public DateTime LastAffiliatesUpdate;
        public string LicenseKey;
        public string PortalLicenseKey;
        public string WebServiceVersion;
        public string PortalLicenseKeys;
        public string DbVersionHistory;
        public DateTime LastCustomersUpdate;
        public DateTime LastOrganizationsUpdate;
        public DateTime LastEmailTemplatesUpdate;
        public DateTime LastSearchesUpdate;
        /// <summary>
        /// Copies field by field, so a null si throws NullReferenceException, and every current
        /// value on this instance is overwritten even when the source holds null or MinValue.
        /// </summary>
        public void Init(DbInfo si)
        {
            this.DbVersion = si.DbVersion;
            this.LastSearchesUpdate = si.LastSearchesUpdate;
            this.PortalLicenseKeys = si.PortalLicenseKeys;
            this.DbVersionHistory = si.DbVersionHistory;
            this.WebServiceVersion = si.WebServiceVersion;
            this.PortalLicenseKey = si.PortalLicenseKey;
            this.LastAffiliatesUpdate = si.LastAffiliatesUpdate;
            this.LastCustomersUpdate = si.LastCustomersUpdate;
            this.LicenseKey = si.LicenseKey;
            this.LastEmailTemplatesUpdate = si.LastEmailTemplatesUpdate;
            this.ProductVersion = si.ProductVersion;
            this.LastProductUpdate = si.LastProductUpdate;
            this.LastDbUpdate = si.LastDbUpdate;
            this.LastOrganizationsUpdate = si.LastOrganizationsUpdate;
            this.ProductVersion = si.ProductVersion;
        }
        /// <summary>
        /// The XML must have a root that XmlSerializer can map to NewDataSet; malformed input makes
        /// Deserialize throw InvalidOperationException, and a document without a DbInfo element
        /// reaches Init with null.
        /// </summary>
        public void InitFromXml(string xml)
        {
            XmlSerializer xmlDs = new XmlSerializer(typeof(NewDataSet));
            using (var space = new StringReader(xml))
            {
                var ds = (NewDataSet)xmlDs.Deserialize(space);
                var dbinfo = ds.DbInfo;
                this.Init(dbinfo);
            }
        }
    }
}
