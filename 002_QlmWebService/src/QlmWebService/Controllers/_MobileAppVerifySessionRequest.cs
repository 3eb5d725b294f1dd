/*
 * Carries userName, ePassword and deviceId as plain get/set properties. It repeats the userName
 * and ePassword members of _LogInRequest rather than inheriting them, so a change to one type is
 * not picked up by the other.
 */
namespace QlmWebService.Controllers
{
    public class _MobileAppVerifySessionRequest
    {
        private string userNameField;

        private string ePasswordField;

        /// <summary>
        /// _MobileAppVerifySessionExRequest adds deviceName alongside this field.
        /// </summary>
        private string deviceIdField;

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
    }
}
