/*
 * Adds a dataSet string to XmlResponse; the property passes straight through to its private field,
 * which starts as null.
 */
namespace QlmWebService.Model.SOAP
{
    public class AnalyticsGetUsersPerDayResponse : XmlResponse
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
