/*
 * Extends a generated SOAP client with settable properties. Url reads the endpoint's absolute URI
 * and swaps in a new address, Credentials fills the user name and password, and Timeout is passed
 * to SetTimeouts.
 */
using System.ComponentModel;
using System.Net;
using System.ServiceModel;
using QlmAspService;

namespace QlmLicenseLib.QlmWebService
{
    [ToolboxItem(false)]
    public class QlmService : QlmServiceSoapClient
    {
        public QlmService(EndpointConfiguration endpointConfiguration) : base(endpointConfiguration) { }
        public QlmService(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress) { }
        /// <summary>
        /// Setting Url builds a fresh EndpointAddress from the string alone, replacing the previous
        /// address object.
        /// </summary>
        public string Url { get => Endpoint.Address.Uri.AbsoluteUri; set => Endpoint.Address = new System.ServiceModel.EndpointAddress(value); }
        public NetworkCredential Credentials
        {
            set
            {
                // The domain and user name are merged into one user-name string through a resource
                // format.
                ClientCredentials.UserName.UserName = string.Format(StringResourceLookup.GetString(34849), value.Domain, value.UserName);
                ClientCredentials.UserName.Password = value.Password;
            }
        }
        public IWebProxy Proxy { set { } }
        public int Timeout { set => SetTimeouts(value); }
    }
}
