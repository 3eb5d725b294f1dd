/*
 * Loads a DbInfo record from XML whose root element is NewDataSet and holds one DbInfo element.
 * InitFromXml deserializes that wrapper with XmlSerializer, and Init then copies each field of the
 * parsed record onto the current instance.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace QlmLicenseLib;

public class NewDataSet
{
    private DbInfo dbInfo;
    [XmlElement("DbInfo")]
    public DbInfo DbInfo
    {
        get { return dbInfo; }
        set { dbInfo = value; }
    }

}
/// <summary>
/// The fields are public, so XmlSerializer maps each one to a child element with the same name.
/// </summary>
public class DbInfo
{
    #region Public Properties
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
    #endregion

    #region Public Functions
    /// <summary>
    /// Overwrites every field, even with the null or default DateTime values that the source lacks.
    /// A null si throws NullReferenceException.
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
        XmlSerializer serializer = new XmlSerializer(typeof(NewDataSet));
        using (StringReader reader = new StringReader(xml))
        {
            NewDataSet ds;
            // Malformed XML or a different root element makes Deserialize throw
            // InvalidOperationException. If the DbInfo element is absent, info is null and Init
            // throws.
            ds = (NewDataSet)serializer.Deserialize(reader);
            DbInfo info = ds.DbInfo;
            Init(info);
        }
    }
    #endregion
}
