// Written for the build: helpers that part 015's QlmDataConnection calls and that stand in no part, from
// its calls: the licence server's information (ServerDbInfoReader), a new licence information (LicenseInfoFactory), and the
// data sets the server hands over as XML text (encode).
using System;
using System.Data;
using System.IO;

namespace QlmUIUtils
{
	public static class ServerDbInfoReader
	{
		// no server asked yet: nothing known, every date the earliest
		public static QlmLicenseLib.DbInfo GetServerInfo()
		{
			return new QlmLicenseLib.DbInfo();
		}

		// what the licence server says of its database and of its last changes
		public static QlmLicenseLib.DbInfo GetServerInfo(QlmLicenseLib.QlmLicense license, string webServiceUrl)
		{
			QlmLicenseLib.DbInfo info = new QlmLicenseLib.DbInfo();
			if (license.GetServerInfoEx2(webServiceUrl, out info.DbVersion, out info.ProductVersion, out info.LastProductUpdate,
				out info.LastAffiliatesUpdate, out info.LicenseKey, out info.PortalLicenseKey, out info.WebServiceVersion,
				out info.PortalLicenseKeys, out info.LastCustomersUpdate, out info.LastOrganizationsUpdate,
				out info.LastEmailTemplatesUpdate))
			{
				return info;
			}
			return new QlmLicenseLib.DbInfo();
		}
	}

	public static class LicenseInfoFactory
	{
		public static QlmLicenseLib.ILicenseInfo CreateLicenseInfo()
		{
			return new QlmLicenseLib.LicenseInfo();
		}
	}

	public static class encode
	{
		// a data set as the server writes it (XML with its schema); none for no text
		public static DataSet TextToDataSet(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			DataSet ds = new DataSet();
			using (StringReader reader = new StringReader(text))
			{
				ds.ReadXml(reader, XmlReadMode.Auto);
			}
			return ds;
		}

		public static string DataSetToText(DataSet ds)
		{
			using (StringWriter writer = new StringWriter())
			{
				ds.WriteXml(writer, XmlWriteMode.WriteSchema);
				return writer.ToString();
			}
		}
	}
}
