/*
 * Carries two string parameters, eActivationKey and eComputerKey, each stored as-is in its own
 * private field. Both stay null until set, and the setters accept any value, empty strings
 * included.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class GetSubscriptionExpiryDateRequest
    {
        private string _eActivationKey;
        private string _eComputerKey;


        public string eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }

        public string eComputerKey
        {
            get { return this._eComputerKey; }
            set { this._eComputerKey = value; }
        }
    }
}
