/*
 * Reads an XML string whose root element is NewDataSet and whose DbInfo child holds a database
 * record, then copies that record onto an existing DbInfo. InitFromXml passes the text to an
 * XmlSerializer built for the NewDataSet wrapper, takes the wrapped DbInfo, and hands it to Init,
 * which overwrites the fields of the current instance. DbInfo itself is a plain record of version
 * strings, license key strings and last-update timestamps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace QlmLicenseLib
{
    /// <summary>
    /// XmlSerializer takes the root element name from this class name, so the XML must start with a
    /// NewDataSet element.
    /// </summary>
    public class NewDataSet
    {

        public NewDataSet() { }

        [XmlElementAttribute("DbInfo")]
        public DbInfo DbInfo
        {
            get { return this.m_DbInfo; }
            set { this.m_DbInfo = value; }
        }

        #region Member Data
        /// <summary>
        /// Keeps the debugger from showing the backing field next to the property.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DbInfo m_DbInfo;
        #endregion
    }

    public class DbInfo
    {
        public string  DbVersion;
        public string  ProductVersion;
        public DateTime LastDbUpdate;
        public DateTime LastProductUpdate;
        public DateTime LastAffiliatesUpdate;
        public string   LicenseKey;
        public string   PortalLicenseKey;
        public string   WebServiceVersion;
        public string   PortalLicenseKeys;
        public string   DbVersionHistory;
        public DateTime LastCustomersUpdate;
        public DateTime LastOrganizationsUpdate;
        public DateTime LastEmailTemplatesUpdate;
        public DateTime LastSearchesUpdate;

        //this method copies all values in argument, to this object's values
        public void Init(DbInfo si)
        {
            // Strings are immutable and DateTime is a value type, so after this copy the instance
            // shares no mutable state with si; a null si throws NullReferenceException here.
            DbVersion = si.DbVersion;
            ProductVersion = si.ProductVersion;
            LicenseKey = si.LicenseKey;
            PortalLicenseKey = si.PortalLicenseKey;
            LastEmailTemplatesUpdate = si.LastEmailTemplatesUpdate;
            LastCustomersUpdate = si.LastCustomersUpdate;
            LastSearchesUpdate = si.LastSearchesUpdate;
            LastAffiliatesUpdate = si.LastAffiliatesUpdate;
            LastDbUpdate = si.LastDbUpdate;
            DbVersionHistory = si.DbVersionHistory;
            LastOrganizationsUpdate = si.LastOrganizationsUpdate;
            WebServiceVersion = si.WebServiceVersion;
            PortalLicenseKeys = si.PortalLicenseKeys;
            ProductVersion = si.ProductVersion;
            LastProductUpdate = si.LastProductUpdate;
        }

        public void InitFromXml(string xml)
        {
            DbInfo info;

            XmlSerializer ser = new XmlSerializer(typeof(NewDataSet));
            using (StringReader sr = new StringReader(xml))
            {
                // Malformed XML or a different root element makes Deserialize throw
                // InvalidOperationException. Fields absent from the XML keep null or
                // DateTime.MinValue and overwrite the current values.
                NewDataSet dataset = (NewDataSet)ser.Deserialize(sr);
                info = dataset.DbInfo;
                // If the XML has no DbInfo element, info is null and Init throws.
                Init(info);
            }
        }

    }
}
