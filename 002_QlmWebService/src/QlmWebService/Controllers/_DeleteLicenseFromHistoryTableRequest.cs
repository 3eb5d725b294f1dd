/*
 * Pairs two strings, eActivationKey and computerID, each a plain get/set over its own field.
 * _DeleteLicenseFromHistoryTableExRequest derives from it and adds licenseID.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteLicenseFromHistoryTableRequest
    {
        private string eActivationKeyField;

        /// <summary>
        /// Both fields are null until assigned.
        /// </summary>
        private string computerIDField;

        public string eActivationKey
        {
            get
            {
                return this.eActivationKeyField;
            }
            set
            {
                this.eActivationKeyField = value;
            }
        }

        public string computerID
        {
            get
            {
                return this.computerIDField;
            }
            set
            {
                this.computerIDField = value;
            }
        }
    }
}
