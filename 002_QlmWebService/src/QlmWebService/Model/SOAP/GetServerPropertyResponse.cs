namespace QlmWebService.Model.SOAP
{
    /// <summary>
    /// Extends XmlResult with a string property named value, which is null until set.
    /// </summary>
    public class GetServerPropertyResponse : XmlResult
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
                // Inside this setter, value means the incoming argument, so this stores it in the
                // field.
                _value = value;
            }
        }
    }
}
