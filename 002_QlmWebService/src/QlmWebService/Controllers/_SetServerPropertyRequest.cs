/*
 * Carries three strings: ePropertyName, propertyCategory and value. Only the name carries the e
 * prefix; the category and the value are plain.
 */
namespace QlmWebService.Controllers
{
    public class _SetServerPropertyRequest
    {
        private string ePropertyNameField;

        private string propertyCategoryField;

        private string valueField;

        public string ePropertyName
        {
            get
            {
                return this.ePropertyNameField;
            }
            set
            {
                this.ePropertyNameField = value;
            }
        }

        public string propertyCategory
        {
            get
            {
                return this.propertyCategoryField;
            }
            set
            {
                this.propertyCategoryField = value;
            }
        }

        /// <summary>
        /// In the setter, this.valueField = value assigns the setter's implicit parameter, not this
        /// property, because value inside a set accessor always names the incoming argument.
        /// </summary>
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }
}
