namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// XmlResult subclass with one string property named value.
    /// </summary>
    public class GetServerPropertyExResponse : XmlResult
    {
        private string _value;

        public string value
        {
            get
            {
                return _value;
            }
            set
            {
                // Here value is the setter's implicit parameter, not the property itself.
                _value = value;
            }
        }
    }
}
