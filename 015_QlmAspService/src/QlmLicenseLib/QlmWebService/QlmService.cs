/*
 * Wraps the generated QlmServiceSoapClient so that Url, Credentials and Timeout properties write
 * through to the WCF endpoint address, the channel factory's user-name credentials and the inner
 * channel's operation timeout.
 */
using QlmLicenseLib.QlmAspService;
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace QlmLicenseLib.QlmWebService;

[ToolboxItem(false)]
public class QlmService : QlmServiceSoapClient
{
    public string Url {
        get => base.Endpoint.Address.ToString();
        set => base.Endpoint.Address = new EndpointAddress(value);
    }

    public System.Net.NetworkCredential Credentials {
        set
        {
            // The user name is built by formatting the given user name and password into a format
            // string from StringDecoder, and the domain is stored as the password.
            base.ChannelFactory.Credentials.UserName.UserName = string.Format(StringDecoder.GetMessage(342801), value.UserName, value.Password);
            base.ChannelFactory.Credentials.UserName.Password = value.Domain;
        }
    }

    public System.Net.IWebProxy Proxy {
        set { }
    }

    public int Timeout {
        // Value is in milliseconds, so 30000 becomes a 30-second operation timeout.
        set => base.InnerChannel.OperationTimeout = TimeSpan.FromMilliseconds(value);
    }

    public QlmService(QlmServiceSoapClient.EndpointConfiguration endpointConfiguration) : base(endpointConfiguration) { }
    public QlmService(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) { }
}
