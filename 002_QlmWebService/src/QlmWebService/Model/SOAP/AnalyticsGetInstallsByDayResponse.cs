/*
 * Extends XmlResponse with one string dataSet; the getter returns whatever was last set, or null
 * by default.
 */
namespace QlmWebService.Model.SOAP
{
    public class AnalyticsGetInstallsByDayResponse : XmlResponse
    {
        private string _dataSet;

        public string dataSet
        {
            get
            {
                return _dataSet;
            }
            set
            {
                _dataSet = value;
            }
        }
    }
}
