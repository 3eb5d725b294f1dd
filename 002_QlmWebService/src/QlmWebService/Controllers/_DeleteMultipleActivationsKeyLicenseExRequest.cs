/*
 * Adds computerKey to the members of _DeleteMultipleActivationsKeyLicenseRequest: fieldName,
 * eFieldValue, computerId and historyTable.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteMultipleActivationsKeyLicenseExRequest : _DeleteMultipleActivationsKeyLicenseRequest
    {
        private string computerKeyField;

        public string computerKey
        {
            get
            {
                return this.computerKeyField;
            }
            set
            {
                this.computerKeyField = value;
            }
        }
    }
}
