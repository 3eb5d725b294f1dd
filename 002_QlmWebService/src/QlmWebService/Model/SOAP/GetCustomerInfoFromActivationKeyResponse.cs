namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds to XmlResult a string dataSet backed by a private field; reads return null until it is
    /// set.
    /// </summary>
    public class GetCustomerInfoFromActivationKeyResponse : XmlResult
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
