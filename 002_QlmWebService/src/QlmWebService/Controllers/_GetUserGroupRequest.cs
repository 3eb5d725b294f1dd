/*
 * Carries one string, eUsername, stored in eUsernameField and returned unchanged.
 */
namespace QlmWebService.Controllers
{
    public class _GetUserGroupRequest
    {
        private string eUsernameField;

        public string eUsername
        {
            get
            {
                return this.eUsernameField;
            }
            set
            {
                this.eUsernameField = value;
            }
        }
    }
}
