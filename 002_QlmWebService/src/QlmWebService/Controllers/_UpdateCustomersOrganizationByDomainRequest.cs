/*
 * Carries only eOrganization; unlike _UpdateCustomerOrganizationRequest, it has no customerEmail
 * field.
 */
namespace QlmWebService.Controllers
{
    public class _UpdateCustomersOrganizationByDomainRequest
    {
        private string eOrganizationField;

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
    }
}
