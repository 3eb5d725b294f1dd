/*
 * Carries userName and ePassword as two plain get/set properties; _MobileAppLoginRequest derives
 * from it and adds device details.
 */
namespace QlmWebService.Controllers
{
    public class _LogInRequest
    {
        private string userNameField;

        /// <summary>
        /// Stored as passed in; nothing in this type transforms or checks it.
        /// </summary>
        private string ePasswordField;

        public string userName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
            }
        }

        public string ePassword
        {
            get
            {
                return this.ePasswordField;
            }
            set
            {
                this.ePasswordField = value;
            }
        }
    }
}
