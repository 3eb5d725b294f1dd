namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds a string dataSet to XmlResult; it is stored unchanged and is null until set.
    /// </summary>
    public class GetOrderResponse : XmlResult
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
