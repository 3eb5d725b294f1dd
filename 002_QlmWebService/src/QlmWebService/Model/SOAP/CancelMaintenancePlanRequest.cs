/*
 * Carries one string, eActivationKey, behind a plain read-write property; it is null until a
 * caller assigns it.
 */
using System.Xml.Serialization;

namespace QlmWebService.Model.SOAP
{
    public class CancelMaintenancePlanRequest
    {

        string eActivationKey_Field;

        public string eActivationKey
        {
            get { return this.eActivationKey_Field; }
            set { this.eActivationKey_Field = value; }
        }

    }
}
