/*
 * Carries a fieldName, an eFieldValue and a historyTable flag as three independent get/set
 * properties. Nothing checks that the name or the value has been set.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteLicenseRequest
    {
        private string fieldNameField;

        private string eFieldValueField;

        /// <summary>
        /// historyTableField is false unless historyTable is set, so a request that leaves it out
        /// carries false.
        /// </summary>
        private bool historyTableField;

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

        public bool historyTable
        {
            get
            {
                return this.historyTableField;
            }
            set
            {
                this.historyTableField = value;
            }
        }
    }
}
