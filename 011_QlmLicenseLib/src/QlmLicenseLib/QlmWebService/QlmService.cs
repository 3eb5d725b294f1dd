/*
 * Extends the generated SOAP client with settable Url, Credentials and Timeout properties. Each
 * one maps onto the underlying endpoint address, the client user-name credentials, or a helper
 * call.
 */
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace QlmLicenseLib.QlmWebService
{
    [ToolboxItem(false)]
    public class QlmService : QlmAspService.QlmServiceSoapClient
    {
        public string Url
        {
            get { return Endpoint.Address.ToString(); }
            set
            {
                // A new EndpointAddress is built from the string, so the getter returns the
                // address in its normalised string form.
                Endpoint.Address = new EndpointAddress(value);
            }
        }

        public QlmService(QlmAspService.QlmServiceSoapClient.EndpointConfiguration endpointConfiguration)
            : base(endpointConfiguration)
        {
        }


        public QlmService(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }




        public NetworkCredential Credentials
        {
            set
            {
                // The user name is built by ErrorFormatter.aent from a looked-up string, the
                // domain and the user name. The password is copied unchanged.
                ClientCredentials.UserName.UserName = ErrorFormatter.aent(StringTable.Lookup(99260), value.Domain, value.UserName);
                ClientCredentials.UserName.Password = value.Password;
            }
        }

        public IWebProxy Proxy
        {
            set { }
        }

        public int Timeout
        {
            set
            {
                // The timeout value goes to msx.behp along with this client instance.
                msx.behp(this, value);
            }
        }
    }
}
