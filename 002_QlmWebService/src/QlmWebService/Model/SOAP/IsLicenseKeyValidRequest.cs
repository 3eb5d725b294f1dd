/*
 * Carries one string parameter, eActivationKey, through a plain property that is null until
 * assigned.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IsLicenseKeyValidRequest
    {
        private string _eActivationKey;


        public string eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
    }
}
