/*
 * Gives callers of the SOAP license service async key-activation methods that take plain arguments
 * instead of request objects. Each public method copies its arguments one-to-one into a new
 * request object. It then calls the matching explicit QlmServiceSoap member through a cast, and
 * that member hands the request to the channel supplied by ClientBase. The returned task goes back
 * to the caller without being awaited. The ActivateKeyForUser family grows by one argument per
 * step: Ex adds computerType, Ex2 privacyConsent, Ex3 clientVersion and Ex4
 * incrementActivationCount. Apart from what ClientBase holds, the class keeps no state of its own.
 */
namespace QlmAspService {
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyExResponse> ActivateKeyExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            // ActivateKeyExRequest has no email field, unlike the ForUser family. Nothing here
            // checks the arguments, so a null or empty string goes into the request unchanged.
            ActivateKeyExRequest inValue = new ActivateKeyExRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.pcid = pcid;
            inValue.computerName = computerName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            inValue.qlmVersion = qlmVersion;
            inValue.userData1 = userData1;
            inValue.affiliateID = affiliateID;
            // The cast is required because the request-taking member is an explicit interface
            // implementation, reachable only through an interface reference. The task comes
            // straight back from that call, so completion and faults follow the remote call.
            return ((QlmServiceSoap)(this)).ActivateKeyExAsync(inValue);
        }
        
        /// <summary>
        /// EditorBrowsable Advanced can hide this request-object form from code completion, which
        /// points callers to the flat-argument overload instead.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserResponse> QlmServiceSoap.ActivateKeyForUserAsync(ActivateKeyForUserRequest request) {
            // Passes the request to the ClientBase channel with no handling of its own, so a
            // transport error or SOAP fault shows up through this task.
            return base.Channel.ActivateKeyForUserAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyForUserResponse> ActivateKeyForUserAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            // Builds the same fields as ActivateKeyExRequest, plus email, which is copied between
            // eActivationKey and pcid.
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
            // Dispatches to the explicit member above, which forwards to the channel.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserExResponse> QlmServiceSoap.ActivateKeyForUserExAsync(ActivateKeyForUserExRequest request) {
            // Same plain forward to the channel as the other explicit members.
            return base.Channel.ActivateKeyForUserExAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            // The one field added over ActivateKeyForUserRequest is computerType; all other fields
            // are copied in the same order.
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
            // computerType is passed as a raw int with no range check.
            inValue.computerType = computerType;
            return ((QlmServiceSoap)(this)).ActivateKeyForUserExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> QlmServiceSoap.ActivateKeyForUserEx2Async(ActivateKeyForUserEx2Request request) {
            // Forwards the Ex2 request unchanged to the channel.
            return base.Channel.ActivateKeyForUserEx2Async(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent) {
            // Adds privacyConsent on top of the Ex fields.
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
            // privacyConsent has no default here, so callers must pass true or false explicitly.
            inValue.privacyConsent = privacyConsent;
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx3Response> QlmServiceSoap.ActivateKeyForUserEx3Async(ActivateKeyForUserEx3Request request) {
            // Forwards the Ex3 request unchanged to the channel.
            return base.Channel.ActivateKeyForUserEx3Async(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx3Response> ActivateKeyForUserEx3Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion) {
            // Adds clientVersion to the Ex2 fields. This is a separate argument from qlmVersion,
            // and both are sent.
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
            // Reaches the Ex3 explicit member through the interface cast, as in the other
            // overloads.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx3Async(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> QlmServiceSoap.ActivateKeyForUserEx4Async(ActivateKeyForUserEx4Request request) {
            // Forwards the Ex4 request unchanged to the channel.
            return base.Channel.ActivateKeyForUserEx4Async(request);
        }

        /// <remarks/>
        public System.Threading.Tasks.Task<ActivateKeyForUserEx4Response> ActivateKeyForUserEx4Async(QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion, bool incrementActivationCount) {
            // The largest overload: it carries every ForUser field plus incrementActivationCount.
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
            // incrementActivationCount is copied as given, and this method does nothing else with
            // it.
            inValue.incrementActivationCount = incrementActivationCount;
            // As with every overload here, the task is returned without being awaited, so any
            // exception is observed by the caller.
            return ((QlmServiceSoap)(this)).ActivateKeyForUserEx4Async(inValue);
        }
    }
}
