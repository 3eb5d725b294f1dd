/*
 * Reads an XML document whose root element, named NewDataSet after the class, wraps a single
 * DbInfo element. InitFromXml deserializes that root with XmlSerializer and copies every field of
 * the inner DbInfo onto the current instance through Init. The caller's object is filled in place
 * rather than replaced.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// Root type for XmlSerializer. Its DbInfo property maps to the child element of the same name.
    /// </summary>
    public class NewDataSet
    {
        [XmlElement(ElementName = "DbInfo")]
        public DbInfo DbInfo { get; set; }
    }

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
        /// Copies the values field by field from si, which must be non-null. A null argument throws
        /// on the first read.
        /// </summary>
        public void Init(DbInfo si)
        {
            DbVersion = si.DbVersion;
            ProductVersion = si.ProductVersion;
            ProductVersion = si.ProductVersion;
            LastDbUpdate = si.LastDbUpdate;
            LastProductUpdate = si.LastProductUpdate;
            LastAffiliatesUpdate = si.LastAffiliatesUpdate;
            LicenseKey = si.LicenseKey;
            PortalLicenseKey = si.PortalLicenseKey;
            WebServiceVersion = si.WebServiceVersion;
            PortalLicenseKeys = si.PortalLicenseKeys;
            DbVersionHistory = si.DbVersionHistory;
            LastCustomersUpdate = si.LastCustomersUpdate;
            LastOrganizationsUpdate = si.LastOrganizationsUpdate;
            LastEmailTemplatesUpdate = si.LastEmailTemplatesUpdate;
            LastSearchesUpdate = si.LastSearchesUpdate;
        }

        public void InitFromXml(string xml)
        {
            XmlSerializer searilizer = new XmlSerializer(typeof(NewDataSet));
            using (StringReader reader = new StringReader(xml))
            {
                NewDataSet NewDataSet = (NewDataSet)searilizer.Deserialize(reader);
                // When the XML has no DbInfo element, this is null and the Init call throws.
                DbInfo si = NewDataSet.DbInfo;
                Init(si);
            }
        }
    }
}
