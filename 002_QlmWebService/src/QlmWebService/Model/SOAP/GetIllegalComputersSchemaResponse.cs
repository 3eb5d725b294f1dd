namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds a dataSet string to XmlResult; the property reads and writes its private field directly
    /// and starts as null.
    /// </summary>
    public class GetIllegalComputersSchemaResponse : XmlResult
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
