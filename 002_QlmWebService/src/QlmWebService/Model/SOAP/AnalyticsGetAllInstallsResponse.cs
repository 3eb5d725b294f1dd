/*
 * Extends XmlResponse with a single string dataSet, whose backing field reads null until a caller
 * assigns it.
 */
namespace QlmWebService.Model.SOAP
{
    public class AnalyticsGetAllInstallsResponse : XmlResponse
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
