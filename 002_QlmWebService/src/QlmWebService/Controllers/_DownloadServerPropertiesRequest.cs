/*
 * Carries one string, eFilter, the same shape as _DeleteByFilterRequest and
 * _GetOrganizationsRequest.
 */
namespace QlmWebService.Controllers
{
    public class _DownloadServerPropertiesRequest
    {
        private string eFilterField;

        public string eFilter
        {
            get
            {
                return this.eFilterField;
            }
            set
            {
                this.eFilterField = value;
            }
        }
    }
}
