/*
 * Carries one string, eRequestor, kept in eRequestorField and returned exactly as it was set.
 */
namespace QlmWebService.Controllers
{
    public class _GetNumberOfPortalCALsRequest
    {
        private string eRequestorField;

        public string eRequestor
        {
            get
            {
                return this.eRequestorField;
            }
            set
            {
                this.eRequestorField = value;
            }
        }
    }
}
