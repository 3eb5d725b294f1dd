/*
 * Carries one string, eUserName, the same name used by _MobileAppLogoutRequest, and stores it
 * without checks.
 */
namespace QlmWebService.Controllers
{
    public class _MobileAppResetSessionsRequest
    {
        private string eUserNameField;

        public string eUserName
        {
            get
            {
                return this.eUserNameField;
            }
            set
            {
                this.eUserNameField = value;
            }
        }
    }
}
