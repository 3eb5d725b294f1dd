/*
 * Reads database and product status from XML. InitFromXml deserializes a string whose NewDataSet
 * root wraps one DbInfo element, then Init copies the parsed fields onto this instance, so callers
 * update their own object instead of getting a new one. XmlSerializer maps each public field to a
 * child element of the same name.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace QlmLicenseLib;

/// <summary>
/// Root element that wraps a DbInfo element.
/// </summary>
public class NewDataSet
    {
    /// <summary>
    /// The DbInfo element.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("DbInfo")]
    public DbInfo DbInfo { get; set; }
    }

/// <summary>
/// Database and product information.
/// </summary>
public class DbInfo
    {
    /// <summary>
    /// Init copies every field, so any element missing from the XML overwrites the current value
    /// with a default: null for strings and DateTime.MinValue for dates.
    /// </summary>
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
    ///  Copies the values of another DbInfo object.
    /// </summary>
    public void Init(DbInfo si)
        {
        // si must not be null, or this first access throws NullReferenceException.
        this.LastProductUpdate = si.LastProductUpdate;
        this.ProductVersion = si.ProductVersion;
        this.LastSearchesUpdate = si.LastSearchesUpdate;
        this.DbVersionHistory = si.DbVersionHistory;
        this.DbVersion = si.DbVersion;
        this.PortalLicenseKeys = si.PortalLicenseKeys;
        this.LastCustomersUpdate = si.LastCustomersUpdate;
        this.LicenseKey = si.LicenseKey;
        this.LastEmailTemplatesUpdate = si.LastEmailTemplatesUpdate;
        this.LastDbUpdate = si.LastDbUpdate;
        this.LastAffiliatesUpdate = si.LastAffiliatesUpdate;
        this.LastOrganizationsUpdate = si.LastOrganizationsUpdate;
        this.WebServiceVersion = si.WebServiceVersion;
        this.PortalLicenseKey = si.PortalLicenseKey;
        this.ProductVersion = si.ProductVersion;
        }

    /// <summary>
    ///  Method to initialise the dbinfo object from an xml string.
    /// </summary>
    /// <param name="xml"></param>
    public void InitFromXml(string xml)
        {
        XmlSerializer serializer = new XmlSerializer(typeof(NewDataSet));

        using (var si = new System.IO.StringReader(xml))
            {
            // Malformed XML or a root other than NewDataSet makes Deserialize throw
            // InvalidOperationException. A missing DbInfo element leaves w.DbInfo null, and Init
            // then fails on it.
            NewDataSet w = (NewDataSet)serializer.Deserialize(si);
            Init(w.DbInfo);
            }
        }
    }
