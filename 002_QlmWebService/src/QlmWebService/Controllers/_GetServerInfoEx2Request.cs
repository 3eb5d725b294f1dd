/*
 * Carries a single string, eClientLicenseKey, stored in its own field with no checks on
 * assignment.
 */
namespace QlmWebService.Controllers
{
    public class _GetServerInfoEx2Request
    {
        private string eClientLicenseKeyField;

        public string eClientLicenseKey
        {
            get
            {
                return this.eClientLicenseKeyField;
            }
            set
            {
                this.eClientLicenseKeyField = value;
            }
        }
    }
}
