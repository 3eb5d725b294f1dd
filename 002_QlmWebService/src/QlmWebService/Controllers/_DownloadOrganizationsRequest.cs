/*
 * Pairs the eRequest string with an optional lastUpdate timestamp, each a plain get/set over its
 * own field.
 */
namespace QlmWebService.Controllers
{
    public class _DownloadOrganizationsRequest
    {
        private string eRequestField;

        /// <summary>
        /// Because this is a nullable DateTime, lastUpdate can be left without a value, and it
        /// defaults to null rather than DateTime.MinValue.
        /// </summary>
        private System.Nullable<System.DateTime> lastUpdateField;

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

        public System.Nullable<System.DateTime> lastUpdate
        {
            get
            {
                return this.lastUpdateField;
            }
            set
            {
                this.lastUpdateField = value;
            }
        }
    }
}
