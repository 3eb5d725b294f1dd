/*
 * Reads database and product version details from XML. InitFromXml uses XmlSerializer to
 * deserialize a NewDataSet root holding one DbInfo element, then Init copies every field of that
 * instance onto this one.
 */
using System.Xml.Serialization;
using System.IO;

namespace QlmLicenseLib
{
	public class NewDataSet
	{
		/// <summary>
		/// Maps the child element named DbInfo onto this property; if the element is absent, the
		/// property stays null.
		/// </summary>
		[XmlElement("DbInfo")]
		public DbInfo DbInfo { get; set; }
	}

	public class DbInfo
	{
		public string DbVersion;
		public string ProductVersion;
		public System.DateTime LastDbUpdate;
		public System.DateTime LastProductUpdate;
		public System.DateTime LastAffiliatesUpdate;
		public string LicenseKey;
		public string PortalLicenseKey;
		public string WebServiceVersion;
		public string PortalLicenseKeys;
		public string DbVersionHistory;
		public System.DateTime LastCustomersUpdate;
		public System.DateTime LastOrganizationsUpdate;
		public System.DateTime LastEmailTemplatesUpdate;
		public System.DateTime LastSearchesUpdate;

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
			LastCustomersUpdate = si.LastCustomersUpdate;
			LastOrganizationsUpdate = si.LastOrganizationsUpdate;
			LastEmailTemplatesUpdate = si.LastEmailTemplatesUpdate;
			LastSearchesUpdate = si.LastSearchesUpdate;
			DbVersionHistory = si.DbVersionHistory;
		}

		public void InitFromXml(string xml)
		{
			var serializer = new XmlSerializer(typeof(NewDataSet));
			using (var reader = new StringReader(xml))
			{
				var dataSet = (NewDataSet)serializer.Deserialize(reader);
				var storeInfo = dataSet.DbInfo;
				// A null DbInfo here makes Init throw a NullReferenceException; malformed XML
				// already throws from Deserialize above.
				Init(storeInfo);
			}
		}
	}
}
