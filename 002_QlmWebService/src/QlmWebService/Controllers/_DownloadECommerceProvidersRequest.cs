/*
 * Holds one string, eRequest, stored unchanged in eRequestField, the same shape used by
 * _DownloadQueriesRequest.
 */
namespace QlmWebService.Controllers
{
    public class _DownloadECommerceProvidersRequest
    {
        private string eRequestField;

        public string eRequest
        {
            get
            {
                return this.eRequestField;
            }
            set
            {
                this.eRequestField = value;
            }
        }
    }
}
