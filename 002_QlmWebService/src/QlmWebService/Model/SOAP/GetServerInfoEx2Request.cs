/*
 * Carries one string, eClientLicenseKey, through a pass-through property. It is null until
 * assigned.
 */
using System.ServiceModel;

namespace QlmWebService.Model.SOAP;
public class GetServerInfoEx2Request
{
    private string _eClientLicenseKey;


    public string eClientLicenseKey
    {
        get { return this._eClientLicenseKey; }
        set { this._eClientLicenseKey = value; }
    }
}
