/*
 * Holds database and product version details and update timestamps, filled by copying from another
 * DbInfo or from XML whose NewDataSet root holds one DbInfo element.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace QlmLicenseLib;

public class DbInfo
{
	/// <summary>
	/// XmlSerializer maps these public fields to child elements of the same name.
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

	public void Init(DbInfo si)
	{
		// Copies field by field; a null source throws NullReferenceException.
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
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(NewDataSet));
		using StringReader textReader = new StringReader(xml);
		// Malformed XML or a different root makes Deserialize throw InvalidOperationException; a
		// root with no DbInfo element leaves the property null, so Init then throws.
		NewDataSet newDataSet = (NewDataSet)xmlSerializer.Deserialize(textReader);
		Init(newDataSet.DbInfo);
	}
}
