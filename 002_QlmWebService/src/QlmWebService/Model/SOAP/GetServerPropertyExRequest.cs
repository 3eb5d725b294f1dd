/*
 * Pairs two string parameters, eProperty and category, as pass-through properties. Both are null
 * until set, and neither is checked.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP;
public class GetServerPropertyExRequest
{
    private string _eProperty;
    private string _category;

    public string eProperty
    {
        get { return this._eProperty; }
        set { this._eProperty = value; }
    }

    public string category
    {
        get { return this._category; }
        set { this._category = value; }
    }
}
