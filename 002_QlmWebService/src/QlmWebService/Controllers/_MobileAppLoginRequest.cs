/*
 * Extends _LogInRequest with deviceId, deviceName and a forceLogin flag, so one object carries
 * userName, ePassword and the device details together.
 */
namespace QlmWebService.Controllers
{
    public class _MobileAppLoginRequest : _LogInRequest
    {
        /// <summary>
        /// Null until assigned, and nothing here requires it to be non-empty.
        /// </summary>
        private string deviceIdField;

        private string deviceNameField;

        /// <summary>
        /// forceLoginField is false unless set, so an omitted forceLogin reads as false.
        /// </summary>
        private bool forceLoginField;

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

        public string deviceName
        {
            get
            {
                return this.deviceNameField;
            }
            set
            {
                this.deviceNameField = value;
            }
        }

        public bool forceLogin
        {
            get
            {
                return this.forceLoginField;
            }
            set
            {
                this.forceLoginField = value;
            }
        }
    }
}
