/*
 * Pairs an eOrganization string with a customerEmail string, both plain get/set properties with no
 * checks on format or emptiness.
 */
namespace QlmWebService.Controllers
{
    public class _UpdateCustomerOrganizationRequest
    {
        private string eOrganizationField;

        /// <summary>
        /// customerEmail is held as free text; nothing here checks that it is a well-formed
        /// address.
        /// </summary>
        private string customerEmailField;

        public string eOrganization
        {
            get
            {
                return this.eOrganizationField;
            }
            set
            {
                this.eOrganizationField = value;
            }
        }

        public string customerEmail
        {
            get
            {
                return this.customerEmailField;
            }
            set
            {
                this.customerEmailField = value;
            }
        }
    }
}
