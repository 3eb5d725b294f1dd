namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds one string property, dataSet, to XmlResult; it stores exactly what is set and reads
    /// null before any assignment.
    /// </summary>
    public class GetDataSetSchemaResponse : XmlResult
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
