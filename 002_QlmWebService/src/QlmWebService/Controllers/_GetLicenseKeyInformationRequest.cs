/*
 * Carries eActivationKey alone; _GetLicenseKeyInformationExRequest inherits it and adds computerID
 * and extendedInformation.
 */
namespace QlmWebService.Controllers
{
    public class _GetLicenseKeyInformationRequest
    {
        private string eActivationKeyField;

        public string eActivationKey
        {
            get
            {
                return this.eActivationKeyField;
            }
            set
            {
                this.eActivationKeyField = value;
            }
        }
    }
}
