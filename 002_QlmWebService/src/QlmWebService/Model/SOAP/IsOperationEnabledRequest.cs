/*
 * Holds one string parameter, eFeature, which is stored unchanged and is null until set.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class IsOperationEnabledRequest
    {
        private string _eFeature;


        public string eFeature
        {
            get { return this._eFeature; }
            set { this._eFeature = value; }
        }
    }
}
