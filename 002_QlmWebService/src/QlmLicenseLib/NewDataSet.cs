/*
 * Wraps one DbInfo, bound to an XML element named DbInfo under XmlSerializer.
 */
namespace QlmLicenseLib
{
    public class NewDataSet
    {
        DbInfo dbInfo;

        [System.Xml.Serialization.XmlElement("DbInfo")]
        public DbInfo DbInfo
        {
            get { return dbInfo; }
            set { dbInfo = value; }
        }       
    }
}
