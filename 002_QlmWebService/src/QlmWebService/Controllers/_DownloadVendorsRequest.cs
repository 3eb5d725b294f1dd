/*
 * Pairs eRequest with an optional lastVendorUpdate timestamp, the same shape as
 * _DownloadOrganizationsRequest under another property name.
 */
namespace QlmWebService.Controllers
{
    public class _DownloadVendorsRequest
    {
        private string eRequestField;

        /// <summary>
        /// Defaults to null, so a missing timestamp can be told apart from any set value.
        /// </summary>
        private System.Nullable<System.DateTime> lastVendorUpdateField;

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

        public System.Nullable<System.DateTime> lastVendorUpdate
        {
            get
            {
                return this.lastVendorUpdateField;
            }
            set
            {
                this.lastVendorUpdateField = value;
            }
        }
    }
}
