using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.IO;

namespace QlmLicenseLib
{
    /// <summary>
    /// Root type for XmlSerializer; its class name becomes the expected root element name, so
    /// renaming it breaks loading of existing XML.
    /// </summary>
    public class NewDataSet
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DbInfo _dbInfo;

        /// <summary>
        /// Binds the child element named "DbInfo"; renaming the property leaves the element name
        /// fixed by this attribute.
        /// </summary>
        [XmlElement("DbInfo")]
        public DbInfo DbInfo { get { return _dbInfo; } set { _dbInfo = value; } }
    }

    /// <summary>
    /// Public fields are serialized by XmlSerializer under their own names, so renaming a field
    /// changes which XML element fills it.
    /// </summary>
    public class DbInfo
    {
        /// <summary>
        /// The db version.
        /// </summary>
        public string DbVersion;
        /// <summary>
        /// The product version.
        /// </summary>
        public string ProductVersion;
        /// <summary>
        /// The last db update.
        /// </summary>
        public DateTime LastDbUpdate;
        /// <summary>
        /// The last product update.
        /// </summary>
        public DateTime LastProductUpdate;
        /// <summary>
        /// The last affiliates update.
        /// </summary>
        public DateTime LastAffiliatesUpdate;
        /// <summary>
        /// The license key.
        /// </summary>
        public string LicenseKey;
        /// <summary>
        /// The portal license key.
        /// </summary>
        public string PortalLicenseKey;
        /// <summary>
        /// The web service version.
        /// </summary>
        public string WebServiceVersion;
        /// <summary>
        /// The portal license keys.
        /// </summary>
        public string PortalLicenseKeys;
        /// <summary>
        /// The db version history.
        /// </summary>
        public string DbVersionHistory;
        /// <summary>
        /// The last customers update.
        /// </summary>
        public DateTime LastCustomersUpdate;
        /// <summary>
        /// The last organizations update.
        /// </summary>
        public DateTime LastOrganizationsUpdate;
        /// <summary>
        /// The last email templates update.
        /// </summary>
        public DateTime LastEmailTemplatesUpdate;
        /// <summary>
        /// The last searches update.
        /// </summary>
        public DateTime LastSearchesUpdate;

        /// <summary>
        /// Copies all values from another instance.
        /// </summary>
        /// <param name="si">The source instance.</param>
        public void Init(DbInfo si)
        {
            // Shallow copy of every field; strings are references, which is harmless since strings
            // are immutable.
            PortalLicenseKey = si.PortalLicenseKey;

            LicenseKey = si.LicenseKey;
            DbVersion = si.DbVersion;
            ProductVersion = si.ProductVersion;

            WebServiceVersion = si.WebServiceVersion;

            LastDbUpdate = si.LastDbUpdate;
            LastProductUpdate = si.LastProductUpdate;
            LastOrganizationsUpdate = si.LastOrganizationsUpdate;
            LastCustomersUpdate = si.LastCustomersUpdate;
            LastAffiliatesUpdate = si.LastAffiliatesUpdate;
            PortalLicenseKeys = si.PortalLicenseKeys;

            LastEmailTemplatesUpdate = si.LastEmailTemplatesUpdate;
            LastSearchesUpdate = si.LastSearchesUpdate;


            DbVersionHistory = si.DbVersionHistory;
        }

        /// <summary>
        /// Initializes this instance from an xml document.
        /// </summary>
        /// <param name="xml">The xml.</param>
        /// <exception cref="Exception">The un-serializer returned a null object on data: <paramref name="xml"/></exception>
        public void InitFromXml(string xml)
        {
            // Deserializes into a temporary instance and then copies, because XmlSerializer cannot
            // fill an existing object in place.
            DbInfo t;
            // Constructed on every call; XmlSerializer reuses its generated assembly for this
            // constructor form, so repeated calls stay cheap.
            XmlSerializer serializer = new XmlSerializer(typeof(NewDataSet));


            StringReader reader = new StringReader(xml);
            try
            {
                // Malformed XML or a wrong root element makes Deserialize throw
                // InvalidOperationException, leaving this instance unchanged.
                NewDataSet n = (NewDataSet)serializer.Deserialize(reader);
                t = n.DbInfo;

                // A well-formed document with no DbInfo element yields null here; throwing stops
                // Init from dereferencing it, and no fields are overwritten.
                if (t == null)
                {
                    // The full input is put into the message, so large documents produce long
                    // exception text.
                    throw new Exception("The un-serializer returned a null object on data: " + xml);
                }

                Init(t);
            }
            finally
            {
                // The reader is always assigned before the try block, so this check never fails;
                // the finally block still disposes it on every path.
                if (reader != null)
                    reader.Dispose();
            }
        }
    }
}
