/*
 * Carries eUserName, deviceId and sessionToken as three independent strings. Unlike
 * _MobileAppLoginRequest, it does not derive from _LogInRequest and holds no password.
 */
namespace QlmWebService.Controllers
{
    public class _MobileAppLogoutRequest
    {
        private string eUserNameField;

        private string deviceIdField;

        /// <summary>
        /// sessionToken is stored as given and is null until assigned.
        /// </summary>
        private string sessionTokenField;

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

        public string deviceId
        {
            get
            {
                return this.deviceIdField;
            }
            set
            {
                this.deviceIdField = value;
            }
        }

        public string sessionToken
        {
            get
            {
                return this.sessionTokenField;
            }
            set
            {
                this.sessionTokenField = value;
            }
        }
    }
}
