/*
 * Pairs two string parameters, eActivationKey and computerID, in pass-through properties. Both
 * default to null, and the setters store any value, including empty strings, without checks.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IsLicenseKeyActivatedRequest
    {
        private string _eActivationKey;
        private string _computerID;


        public string eActivationKey
        {
            get { return this._eActivationKey; }
            set { this._eActivationKey = value; }
        }

        public string computerID
        {
            get { return this._computerID; }
            set { this._computerID = value; }
        }
    }
}
