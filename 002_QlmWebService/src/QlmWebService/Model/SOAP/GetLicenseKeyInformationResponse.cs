namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Extends XmlResult with one string dataSet; the getter returns the field as stored, and null
    /// before any set.
    /// </summary>
    public class GetLicenseKeyInformationResponse : XmlResult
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
