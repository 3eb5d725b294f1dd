/*
 * Implements IQlmWebService with pass-through methods: Test and TestDbInfo return their argument
 * unchanged, null included, and XmlMethod ignores its input.
 */
using System.Xml;
using QlmWebServiceLib;


namespace QlmWebService
{
    public class QlmWebService : IQlmWebService
    {
        public string Test(string s)
        {
            return s;
        }

        public void XmlMethod(System.Xml.XmlElement xml)
        {
        }

        public QlmDbContext.Models.DbInfo TestDbInfo(QlmDbContext.Models.DbInfo dbInfo1)
        {
            return dbInfo1;
        }

        public QlmWebService()
        {
        }
    }
}
