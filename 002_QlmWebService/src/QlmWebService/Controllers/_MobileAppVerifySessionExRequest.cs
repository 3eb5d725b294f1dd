/*
 * Extends _MobileAppVerifySessionRequest with deviceName, so it carries userName, ePassword,
 * deviceId and deviceName.
 */
namespace QlmWebService.Controllers
{
    public class _MobileAppVerifySessionExRequest : _MobileAppVerifySessionRequest
    {
        private string deviceNameField;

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
    }
}
