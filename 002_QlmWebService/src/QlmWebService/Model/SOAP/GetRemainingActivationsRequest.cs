/*
 * Wraps one string parameter, eActivationKey, in a pass-through property with no checks. If it is
 * never set, it is null.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class GetRemainingActivationsRequest
    {
        private string _eActivationKey;


        public string eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }
    }
}
