/*
 * Carries one string named user, without the e prefix that most sibling request properties use.
 */
namespace QlmWebService.Controllers
{
    public class _GetVendorIDRequest
    {
        private string userField;

        public string user
        {
            get
            {
                return this.userField;
            }
            set
            {
                this.userField = value;
            }
        }
    }
}
