/*
 * Carries one string, ePortalLicenseKey, kept in its own field; _PortalLicenseKeysRequest holds a
 * single string under a plural name.
 */
namespace QlmWebService.Controllers
{
    public class _PortalLicenseKeyRequest
    {
        private string ePortalLicenseKeyField;

        public string ePortalLicenseKey
        {
            get
            {
                return this.ePortalLicenseKeyField;
            }
            set
            {
                this.ePortalLicenseKeyField = value;
            }
        }
    }
}
