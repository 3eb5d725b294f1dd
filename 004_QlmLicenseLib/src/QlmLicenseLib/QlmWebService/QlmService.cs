/*
 * Adapts the generated SOAP client so callers can set the endpoint URL, credentials and send
 * timeout through simple properties; each setter writes straight into the WCF endpoint or the
 * client credentials.
 */
using System;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ComponentModel;

namespace QlmLicenseLib.QlmWebService
{
    [ToolboxItem(false)]
    public class QlmService :
        QlmLicenseLib.QlmAspService.QlmServiceSoapClient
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
            get { return Endpoint.Address.ToString(); }
            set { Endpoint.Address = new EndpointAddress(value); }
        }

        public NetworkCredential Credentials
        {
            set
            {
                // The user name is sent as domain, backslash, user, so domain CORP and user bob
                // become CORP\bob.
                ClientCredentials.UserName.UserName = value.Domain + "\\" + value.UserName;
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
                // Zero or negative values are ignored and the binding keeps its send timeout; 2000
                // becomes a two-second SendTimeout.
                if (value > 0)
                    Endpoint.Binding.SendTimeout = TimeSpan.FromMilliseconds(value);
            }
        }
    }
}
