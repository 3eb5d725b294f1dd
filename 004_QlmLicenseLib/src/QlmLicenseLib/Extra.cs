/*
 * Holds plain data types used by the license library, plus a Windows-only disk probe.
 * QlmNewsArticle carries one news item's text, links, dates and display order. DbInfo takes
 * database and product status read from XML: InitFromXml deserializes the text into a NewDataSet
 * wrapper, and Init copies its DbInfo element field by field into the current instance. HardDisk
 * lists drives through two WMI queries and joins the results on device ID to attach a serial
 * number to each drive.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Management;

namespace QlmLicenseLib
{
    public class QlmNewsArticle : INewsArticle
    {
        private string _title;
        private string _body;
        private DateTime _publishedDate;
        private DateTime _expiryDate;
        private int _viewOrder;
        private string _imageUrl;
        private string _url;
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }

        public DateTime PublishedDate
        {
            get { return _publishedDate; }
            set { _publishedDate = value; }
        }

        public DateTime ExpiryDate
        {
            get { return _expiryDate; }
            set { _expiryDate = value; }
        }

        public int ViewOrder
        {
            get { return _viewOrder; }
            set { _viewOrder = value; }
        }

        /// <summary>
        /// The constructor takes url before imageUrl, an order that differs from the properties, so
        /// positional arguments must follow this signature; no value is checked.
        /// </summary>
        public QlmNewsArticle(string title, string url, string imageUrl, string body, DateTime publishedDate, DateTime expiryDate, int viewOrder)
        {
            _title = title;
            _imageUrl = imageUrl;
            _body = body;
            _publishedDate = publishedDate;
            _expiryDate = expiryDate;
            _viewOrder = viewOrder;
            _url = url;
        }

        public string ImageUrl
        {
            get { return _imageUrl; } 
            set { _imageUrl = value; } 
        }

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
    }

    /// <summary>
    /// Root type that XmlSerializer reads in InitFromXml; its DbInfo property maps to a child
    /// element named DbInfo.
    /// </summary>
    public class NewDataSet 
    {
        private DbInfo _dbInfoField;
    
        [System.Xml.Serialization.XmlElementAttribute("DbInfo")]
        public DbInfo DbInfo
        {
            get {return _dbInfoField;}
            set {_dbInfoField = value;}
        }	
    }

    /// <summary>
    /// Uses public fields, which XmlSerializer reads and writes directly just as it does
    /// properties.
    /// </summary>
    public  class DbInfo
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
        /// Copies the fields from si into this instance, so existing references to this object see
        /// the new values; si must not be null.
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
        /// <summary>
        /// Deserialize throws when the text is not valid XML for NewDataSet. If the DbInfo element
        /// is absent, ds.DbInfo is null and Init fails on it.
        /// </summary>
        public void InitFromXml(string xml)
        {
            XmlSerializer xs = new XmlSerializer(typeof(NewDataSet));
            using (StringReader txtReader = new StringReader(xml))
            {
                var ds = ((NewDataSet)xs.Deserialize(txtReader));
                var dbxml = ds.DbInfo;

                Init(dbxml);
            }
        }
    }

    internal class HardDisk 
    {
        private string _model;
        private string _type;
        private string _serialno;
        private string _deviceid;

        public string Model
        {
            get { return _model; }
            set { _model = value; }
        }

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public string SerialNo
        {
            get { return _serialno; }
            set { _serialno = value; }
        }

        public string DeviceID
        {
            get { return _deviceid; }
            set { _deviceid = value; }
        }

        /// <summary>
        /// Returns null rather than an empty list when not on Windows, so callers must check for
        /// null before enumerating.
        /// </summary>
        private static List<HardDisk> GetHardDiskList()
        {
            HardDisk oHd;
           
            if (!OperatingSystem.IsWindows())
                return null;

            List<HardDisk> hdCollection = new List<HardDisk>();
            // The first query, whose text comes from Static.ProdFullVer, supplies the model,
            // interface type and device ID of each drive; a null property throws on ToString.
            using (var searcher =
                new ManagementObjectSearcher(Static.ProdFullVer))
                foreach (ManagementObject wmi_HD in searcher.Get())
                {
                    oHd = new HardDisk();
                    oHd.Model = wmi_HD["Model"].ToString();
                    oHd.Type = wmi_HD["InterfaceType"].ToString();
                    oHd.DeviceID = wmi_HD["DeviceID"].ToString();

                    hdCollection.Add(oHd);
                }
            
            // The second query, built from Static.ProdDescription, runs once, and its results are
            // scanned again for every drive.
            using var searcher2 =
                new ManagementObjectSearcher(Static.ProdDescription);
            using var hdCol = searcher2.Get();

            foreach (var hd in hdCollection)
            {
                // For each drive, the second result set is scanned until a row's Tag equals the
                // drive's DeviceID. Each row that does not match resets SerialNo to an empty
                // string, so a drive with no matching row ends with an empty serial.
                foreach (ManagementObject hdi in hdCol)
                {
                    if (hdi["Tag"].ToString() == hd.DeviceID)
                    {
                        var serial = hdi["SerialNumber"];
                        // A serial that is null, empty or starts with character 0x1F is stored as
                        // 000; any other serial is stored trimmed, so " ABC123 " becomes ABC123.
                        if (serial == null || ((serial.ToString() == string.Empty) || serial.ToString()[0] == Convert.ToChar(0x1f)))
                        {
                            hd.SerialNo = "000";
                            break;
                        }
                        hd.SerialNo = serial.ToString().Trim();
                        break;
                    }
                    hd.SerialNo = "";
                }
            }

            return hdCollection;
        }
    }
}
