namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds a dataSet string to XmlResult through a plain get/set over a private field that stays
    /// null until assigned.
    /// </summary>
    public class GetLicenseKeyInformationExResponse : XmlResult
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
