/*
 * Carries only eRequest; _DownloadQueriesExRequest repeats this property instead of inheriting it.
 */
namespace QlmWebService.Controllers
{
    public class _DownloadQueriesRequest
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
