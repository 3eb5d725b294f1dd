/*
 * Carries one string, eInstallID, behind a plain read-write property; it stays null until
 * assigned.
 */
using System.Xml.Serialization;

namespace QlmWebService.Model.SOAP
{
    public class AnalyticsUpdateLastAccessedDateRequest
    {
        string eInstallID_Field;
        public string eInstallID { get { return this.eInstallID_Field; } set { this.eInstallID_Field = value; } }
    }
}
