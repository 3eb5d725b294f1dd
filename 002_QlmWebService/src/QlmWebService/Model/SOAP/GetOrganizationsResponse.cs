namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Extends XmlResult with a single string eDataSet, stored in a private field that is null
    /// until it is set.
    /// </summary>
    public class GetOrganizationsResponse : XmlResult
    {
        private string _eDataSet;

        public string eDataSet
        {
            get
            {
                return _eDataSet;
            }
            set
            {
                _eDataSet = value;
            }
        }
    }
}
