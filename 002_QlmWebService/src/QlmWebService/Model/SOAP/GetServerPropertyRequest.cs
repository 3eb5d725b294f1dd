/*
 * Holds a single string parameter, eProperty, behind a plain property that defaults to null.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP
{
    public class GetServerPropertyRequest
    {
        private string _eProperty;


        public string eProperty
        {
            get { return this._eProperty; }
            set { this._eProperty = value; }
        }
    }
}
