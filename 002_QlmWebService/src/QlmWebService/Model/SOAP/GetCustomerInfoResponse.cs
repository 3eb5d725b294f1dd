namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Extends XmlResult with one string dataSet that is stored as given and is null by default.
    /// </summary>
    public class GetCustomerInfoResponse : XmlResult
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
