/*
 * Carries one string, eUserAccount, kept in its own field and stored as given, null or empty
 * included.
 */
namespace QlmWebService.Controllers
{
    public class _DeleteUserAccountRequest
    {
        private string eUserAccountField;

        public string eUserAccount
        {
            get
            {
                return this.eUserAccountField;
            }
            set
            {
                this.eUserAccountField = value;
            }
        }
    }
}
