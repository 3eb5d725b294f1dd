/*
 * Has the same shape as _DownloadOrganizationsRequest but names its timestamp lastQueriesUpdate.
 * It does not derive from _DownloadQueriesRequest, although both carry eRequest.
 */
namespace QlmWebService.Controllers
{
    public class _DownloadQueriesExRequest
    {
        private string eRequestField;

        /// <summary>
        /// Null unless set, so an absent timestamp is distinct from any actual DateTime value.
        /// </summary>
        private System.Nullable<System.DateTime> lastQueriesUpdateField;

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

        public System.Nullable<System.DateTime> lastQueriesUpdate
        {
            get
            {
                return this.lastQueriesUpdateField;
            }
            set
            {
                this.lastQueriesUpdateField = value;
            }
        }
    }
}
