/*
 * Wraps one string parameter, user, in a plain property that defaults to null.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP;
public class GetVendorIDRequest
{
    private string _user;


    public string user
    {
        get { return this._user; }
        set { this._user = value; }
    }
}
