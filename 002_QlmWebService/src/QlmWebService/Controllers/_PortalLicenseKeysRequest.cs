/*
 * Carries one member named ePortalLicenseKeys; despite the plural name it is a single string, not
 * a collection.
 */
namespace QlmWebService.Controllers
{
    public class _PortalLicenseKeysRequest
    {
        private string ePortalLicenseKeysField;

        public string ePortalLicenseKeys
        {
            get
            {
                return this.ePortalLicenseKeysField;
            }
            set
            {
                this.ePortalLicenseKeysField = value;
            }
        }
    }
}
