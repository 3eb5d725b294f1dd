/*
 * Carries one string parameter, eActivationKey, through a plain property. It stays null until it
 * is set.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class GetProductPropertiesRequest
    {
        private string _eActivationKey;


        public string eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
    }
}
