/*
 * Wraps the generated QlmServiceSoapClient so it can be configured through simple properties. Url
 * reads or replaces the endpoint address. Credentials writes the client's user-name credentials.
 * Timeout sets the channel's operation timeout.
 */
namespace QlmLicenseLib.QlmWebService {
    [System.ComponentModel.ToolboxItemAttribute(false)]
    public class QlmService : QlmLicenseLib.QlmAspService.QlmServiceSoapClient {
        
        public QlmService(QlmLicenseLib.QlmAspService.QlmServiceSoapClient.EndpointConfiguration endpointConfiguration) : 
                base(endpointConfiguration) {
        }
        
        public QlmService(global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Setting Url builds a new EndpointAddress, so the value must be a valid absolute URI or
        /// the constructor throws.
        /// </summary>
        public string Url {
            get {
                return base.Endpoint.Address.ToString();
            }
            set {
                base.Endpoint.Address = new global::System.ServiceModel.EndpointAddress(value);
            }
        }

        public global::System.Net.NetworkCredential Credentials {
            set {
                // The user name is built from the domain and user name through a format string,
                // and the assigned credential must not be null.
                this.ClientCredentials.UserName.UserName = string.Format(global::StringTable.uza(39648), value.Domain, value.UserName);
                this.ClientCredentials.UserName.Password = value.Password;
            }
        }
        
        public global::System.Net.IWebProxy Proxy {
            set {
            }
        }
        
        public int Timeout {
            set {
                // The value is in milliseconds, for example 30000 gives a 30-second operation
                // timeout.
                this.InnerChannel.OperationTimeout = global::System.TimeSpan.FromMilliseconds(value);
            }
        }
    }
}
