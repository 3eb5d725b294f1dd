/*
 * Carries version strings, license keys and last-update timestamps for a database and product, and
 * fills them either from another instance or from XML. InitFromXml deserializes the text into a
 * NewDataSet wrapper, takes its DbInfo child and hands it to Init, which overwrites this object's
 * fields with the parsed ones.
 */
using System;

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
        /// Assigns each public field from si onto this instance; a null si throws
        /// NullReferenceException.
        /// </summary>
        public void Init(DbInfo si)
        {
            DbVersion = si.DbVersion;
            ProductVersion = si.ProductVersion;
            LastDbUpdate = si.LastDbUpdate;
            LastProductUpdate = si.LastProductUpdate;
            LastAffiliatesUpdate = si.LastAffiliatesUpdate;
            LicenseKey = si.LicenseKey;
            PortalLicenseKey = si.PortalLicenseKey;
            ProductVersion = si.ProductVersion;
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
            // The serializer expects the XML root element to be named NewDataSet, the type's
            // default root name.
            System.Xml.Serialization.XmlSerializer xs = new System.Xml.Serialization.XmlSerializer(typeof(NewDataSet));
            using (System.IO.StringReader sr = new System.IO.StringReader(xml))
            {
                NewDataSet ds = (NewDataSet)xs.Deserialize(sr);
                // If the XML has no DbInfo element this is null and Init throws.
                DbInfo dbi = ds.DbInfo;
                Init(dbi);
            }
        }
    }

    public class NewDataSet
    {
        /// <summary>
        /// Hidden from debugger views; XmlElement binds the property to the DbInfo child element.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        [System.Xml.Serialization.XmlElement("DbInfo")]
        public DbInfo DbInfo { get; set; }
    }
}
