/*
 * Adds to the partial SOAP client class a nested int enum naming its two endpoint configurations.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        public enum EndpointConfiguration : int {
            QlmServiceSoap = 0,
            QlmServiceSoap12 = 1,
        }
    }
}
