/*
 * XML root type whose single DbInfo element DbInfo.InitFromXml reads.
 */
using System.Xml.Serialization;

namespace QlmLicenseLib;

public class NewDataSet
{
	private DbInfo dbInfoField;

	[XmlElement("DbInfo")]
	public DbInfo DbInfo
	{
		get
		{
			return dbInfoField;
		}
		set
		{
			dbInfoField = value;
		}
	}
}
