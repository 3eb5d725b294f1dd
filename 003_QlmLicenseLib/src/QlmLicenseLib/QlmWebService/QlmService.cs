/*
 * Extends a generated SOAP client with settable properties that map onto its underlying endpoint
 * and client objects. Url both reads and writes through the endpoint returned for this client.
 * Credentials and Timeout pass their values to helpers given this client.
 */
namespace QlmLicenseLib.QlmWebService {
    [global::System.ComponentModel.ToolboxItem(false)]
    public class QlmService : QlmAspService.QlmServiceSoapClient {
        
        public QlmService(QlmAspService.QlmServiceSoapClient.EndpointConfiguration endpointConfiguration) : 
                base(endpointConfiguration) {
        }

        public QlmService(global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public string Url {
            get {
                // Reading Url converts the endpoint's current address to a string.
                return StringBuilderText.jxd(SingletonHolder093.wio(EndpointTraceSource.lsn(this)));
            }
            set {
                // The new string becomes an address object before it is stored on the endpoint.
                SingletonHolder096.wiu(EndpointTraceSource.lsn(this), RemoteAddressBuilder.lsr(value));
            }
        }
        
        public System.Net.NetworkCredential Credentials {
            set {
                // Setting credentials formats a table string with two parts of the credential,
                // then stores a third credential part on the same object.
                SingletonHolder089.wig(SingletonHolder087.wic(SingletonHolder353.xco(this)), MessageFormatter.lhl(StringTable.jkz(35873), SingletonHolder354.xcq(value), SingletonHolder355.xcs(value)));
                SingletonHolder091.wik(SingletonHolder087.wic(SingletonHolder353.xco(this)), SingletonHolder356.xcu(value));
            }
        }

        public System.Net.IWebProxy Proxy { set { } }

        public int Timeout { set { SingletonHolder357.xcw(this, value); } }
    }
}
