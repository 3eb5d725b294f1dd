/*
 * Carries a fieldName, an eFieldValue and a boolean enable, each a plain get/set over its own
 * field. The first two properties match _DeleteLicenseRequest, and the third is enable instead of
 * historyTable.
 */
namespace QlmWebService.Controllers
{
    public class _EnableGenericRequest
    {
        private string fieldNameField;

        private string eFieldValueField;

        /// <summary>
        /// enableField is false until set, so an omitted enable reads as false.
        /// </summary>
        private bool enableField;

        public string fieldName
        {
            get
            {
                return this.fieldNameField;
            }
            set
            {
                this.fieldNameField = value;
            }
        }

        public string eFieldValue
        {
            get
            {
                return this.eFieldValueField;
            }
            set
            {
                this.eFieldValueField = value;
            }
        }

        public bool enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }
    }
}
