/*
 * Sends a key activation for a user to a SOAP service as a set of asynchronous calls on a WCF
 * client. Each public overload copies its flat argument list into a matching request message
 * object. It then calls the same-named interface method through a cast to QlmServiceSoap. The
 * explicit interface implementations pass that request to the channel that ClientBase holds, and
 * the channel carries out the exchange and yields the typed response task. From Ex to Ex5, each
 * overload takes every parameter of the one before it plus one more. The header and all arguments
 * travel inside the request object, and nothing is checked on the client side.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Base form of the user activation call. Strings such as email, pcid or affiliateID are
        /// copied into the request exactly as given, so null or empty values reach the service
        /// unchanged and any rejection comes back through the returned task.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserResponse> ActivateKeyForUserAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            // A fresh request object is built per call, so concurrent calls on the same client do
            // not share message state.
            ActivateKeyForUserRequest inValue = new ActivateKeyForUserRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            // The cast is needed because calling ActivateKeyForUserAsync on this directly would
            // bind to this public overload. The interface member takes a single request object, so
            // the cast routes to that member instead.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsableState.Advanced hides this request-object form from IntelliSense when
        /// advanced members are filtered out, which steers callers toward the flat-argument
        /// overload below. Being an explicit implementation, it is reachable only through a
        /// QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserExResponse> QlmServiceSoap.ActivateKeyForUserExAsync(ActivateKeyForUserExRequest request) {
            // Channel is the proxy that ClientBase builds from the client's endpoint
            // configuration. The returned task is the channel's own, not wrapped, so faults and
            // timeouts surface when it is awaited.
            return base.Channel.ActivateKeyForUserExAsync(request);
        }
        
        /// <summary>
        /// Same as the base call plus computerType, which is copied as a raw int with no range
        /// check.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            ActivateKeyForUserExRequest inValue = new ActivateKeyForUserExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            // Routes through the interface cast for the same overload-binding reason as the base
            // call, reaching the explicit implementation above.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> QlmServiceSoap.ActivateKeyForUserEx2Async(ActivateKeyForUserEx2Request request) {
            return base.Channel.ActivateKeyForUserEx2Async(request);
        }
        
        /// <summary>
        /// Adds privacyConsent to the Ex parameter set. Because it is a bool, false is sent
        /// whenever the caller passes false; there is no way to leave it unset.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent) {
            ActivateKeyForUserEx2Request inValue = new ActivateKeyForUserEx2Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            // Dispatches to the explicit Ex2 implementation, which forwards to the channel.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx3Response> QlmServiceSoap.ActivateKeyForUserEx3Async(ActivateKeyForUserEx3Request request) {
            return base.Channel.ActivateKeyForUserEx3Async(request);
        }
        
        /// <summary>
        /// Adds clientVersion to the Ex2 parameter set. It is passed as a string alongside
        /// qlmVersion, and neither is parsed or compared here.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx3Response> ActivateKeyForUserEx3Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion) {
            ActivateKeyForUserEx3Request inValue = new ActivateKeyForUserEx3Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            // Dispatches to the explicit Ex3 implementation, which forwards to the channel.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx3Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> QlmServiceSoap.ActivateKeyForUserEx4Async(ActivateKeyForUserEx4Request request) {
            return base.Channel.ActivateKeyForUserEx4Async(request);
        }
        
        /// <summary>
        /// Adds incrementActivationCount to the Ex3 parameter set. The flag is only copied into the
        /// request; whether a count changes is decided by the service.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> ActivateKeyForUserEx4Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount) {
            ActivateKeyForUserEx4Request inValue = new ActivateKeyForUserEx4Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            // Dispatches to the explicit Ex4 implementation, which forwards to the channel.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx4Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> QlmServiceSoap.ActivateKeyForUserEx5Async(ActivateKeyForUserEx5Request request) {
            return base.Channel.ActivateKeyForUserEx5Async(request);
        }
        
        /// <summary>
        /// Most complete variant: the Ex4 parameters plus enforceProductProperties. That value is
        /// typed as a string rather than a bool, so callers supply its textual form and it is sent
        /// without interpretation.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx5Response> ActivateKeyForUserEx5Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount, string enforceProductProperties) {
            ActivateKeyForUserEx5Request inValue = new ActivateKeyForUserEx5Request();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.email = email;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            inValue.computerType = computerType;
            inValue.privacyConsent = privacyConsent;
            inValue.clientVersion = clientVersion;
            inValue.incrementActivationCount = incrementActivationCount;
            inValue.enforceProductProperties = enforceProductProperties;
            // Dispatches to the explicit Ex5 implementation, whose channel call produces the
            // ActivateKeyForUserEx5Response task.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx5Async(inValue);
        }
    }
}
