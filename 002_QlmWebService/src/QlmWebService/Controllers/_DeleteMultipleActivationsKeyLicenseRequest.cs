/*
 * Carries fieldName, eFieldValue, computerId and historyTable as plain get/set properties over
 * private fields. Two other types reuse this shape: _DeleteSingleActivationKeyLicenseRequest adds
 * nothing, and _DeleteMultipleActivationsKeyLicenseExRequest adds computerKey.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteMultipleActivationsKeyLicenseRequest
    {
        private string fieldNameField;

        private string eFieldValueField;

        /// <summary>
        /// The property name computerId uses a lower-case d, unlike the computerID used by other
        /// request types in this folder.
        /// </summary>
        private string computerIdField;

        /// <summary>
        /// historyTableField is false unless historyTable is set.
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

        public string computerId
        {
            get
            {
                return this.computerIdField;
            }
            set
            {
                this.computerIdField = value;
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
