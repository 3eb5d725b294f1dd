/*
 * Carries one string, userAccount, without the e prefix that _DeleteUserAccountRequest uses for
 * eUserAccount.
 */
namespace QlmWebService.Controllers
{
    public class _UnlockUserAccountRequest
    {
        private string userAccountField;

        public string userAccount
        {
            get
            {
                return this.userAccountField;
            }
            set
            {
                this.userAccountField = value;
            }
        }
    }
}
