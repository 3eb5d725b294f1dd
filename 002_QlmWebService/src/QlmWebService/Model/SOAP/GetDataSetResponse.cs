namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Extends XmlResult with a string dataSet held in a private field that stays null until
    /// assigned.
    /// </summary>
    public class GetDataSetResponse : XmlResult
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
