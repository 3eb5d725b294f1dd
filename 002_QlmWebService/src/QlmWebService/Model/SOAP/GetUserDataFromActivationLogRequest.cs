/*
 * Carries one string, eFilter, through a pass-through property that starts as null.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP;
public class GetUserDataFromActivationLogRequest
{
    private string _eFilter;


    public string eFilter
    {
        get { return this._eFilter; }
        set { this._eFilter = value; }
    }
}
