namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// XmlResult subclass carrying a single dataSet string; the getter returns the stored value,
    /// which starts as null.
    /// </summary>
    public class GetDataSetEx2Response : XmlResult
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
