/*
 * Carries one string, eFilter, shaped like _DeleteByFilterRequest and
 * _DownloadServerPropertiesRequest but not related to them by inheritance.
 */
namespace QlmWebService.Controllers
{
    public class _GetOrganizationsRequest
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
