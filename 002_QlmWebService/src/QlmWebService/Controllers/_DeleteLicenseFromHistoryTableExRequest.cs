/*
 * Extends _DeleteLicenseFromHistoryTableRequest with an integer licenseID, so it carries
 * eActivationKey, computerID and licenseID together.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteLicenseFromHistoryTableExRequest : _DeleteLicenseFromHistoryTableRequest
    {
        /// <summary>
        /// licenseIDField stays 0 when licenseID is never set.
        /// </summary>
        private int licenseIDField;

        public int licenseID
        {
            get
            {
                return this.licenseIDField;
            }
            set
            {
                this.licenseIDField = value;
            }
        }
    }
}
