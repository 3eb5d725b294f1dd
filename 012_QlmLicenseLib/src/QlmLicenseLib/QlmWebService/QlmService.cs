/*
 * Exposes the generated SOAP client through simple settable properties for the service address,
 * user credentials and request timeout, turning each value into the matching WCF endpoint or
 * credential setting.
 */
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using QlmAspService;

namespace QlmLicenseLib.QlmWebService;

[ToolboxItem(false)]
public class QlmService : QlmServiceSoapClient
{
    public QlmService(EndpointConfiguration endpointConfiguration) :
        base(endpointConfiguration)
    {
    }

    public QlmService(Binding binding, EndpointAddress remoteAddress) :
        base(binding, remoteAddress)
    {
    }

    public string Url
    {
        get => Endpoint.Address.ToString();
        // The string must be an absolute URI, since it becomes a new EndpointAddress.
        set => Endpoint.Address = new EndpointAddress(value);
    }

    public NetworkCredential? Credentials
    {
        set
        {
            ClientCredentials.UserName.UserName = string.Format("{0}\\{1}", value.Domain, value.UserName);
            ClientCredentials.UserName.Password = value.Password;
        }
    }

    public IWebProxy Proxy { set { } }

    public int Timeout { set => RequestTimeout = value; }
}
