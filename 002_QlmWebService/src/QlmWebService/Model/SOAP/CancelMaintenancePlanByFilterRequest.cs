/*
 * Carries one string, eFilter, through a plain read-write property; it is null until a caller sets
 * it.
 */
using System.Xml.Serialization;

namespace QlmWebService.Model.SOAP
{
    public class CancelMaintenancePlanByFilterRequest
    {
        string eFilter_Field;

        public string eFilter
        {
            get { return this.eFilter_Field; }
            set { this.eFilter_Field = value; }
        }

    }
}
