namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Adds a productProperties string to XmlResponse; the property simply stores and returns it,
    /// with null as the unset value.
    /// </summary>
    public class GetProductPropertiesResponse : XmlResponse
    {
        private string _productProperties;

        public string productProperties
        {
            get
            {
                return _productProperties;
            }
            set
            {
                _productProperties = value;
            }
        }
    }
}
