/*
 * Sends license-activation calls to a SOAP service through a WCF client. Each operation comes as a
 * pair: a public method that takes loose arguments, copies them one by one into a new request
 * object and passes it on through the service interface, and an explicit interface implementation
 * that hands that object to the channel held by ClientBase. The request variants grow by adding
 * fields, so email, computer type, privacy consent and client version appear only from the variant
 * that introduces them onward. No state is kept here beyond what ClientBase holds.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Advanced browsability hides this request-object form from default IntelliSense listings,
        /// so callers are steered to the loose-argument overload below, which still reaches this
        /// method through the interface.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyExResponse> QlmAspService.QlmServiceSoap.ActivateKeyExAsync(QlmAspService.ActivateKeyExRequest request) {
            // The channel's task is returned as is, with no await or wrapping here, so its
            // completion and any fault are seen by whoever awaits the returned task.
            return base.Channel.ActivateKeyExAsync(request);
        }

        /// <summary>
        /// Arguments are stored unchanged, with no null or range checks, so an empty key or a
        /// productID of zero goes to the service exactly as given.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyExResponse> ActivateKeyExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            QlmAspService.ActivateKeyExRequest inValue = new QlmAspService.ActivateKeyExRequest();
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
            // The cast is needed because the request-object overload exists only as an explicit
            // interface implementation, so a plain call on this would not resolve to it.
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserResponse> QlmAspService.QlmServiceSoap.ActivateKeyForUserAsync(QlmAspService.ActivateKeyForUserRequest request) {
            // Forwards the ForUser request to the channel in the same way as the Ex operation
            // above.
            return base.Channel.ActivateKeyForUserAsync(request);
        }

        /// <summary>
        /// Takes the same arguments as ActivateKeyExAsync plus an email, which sits between the key
        /// and pcid in both the parameter list and the assignments.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserResponse> ActivateKeyForUserAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID) {
            QlmAspService.ActivateKeyForUserRequest inValue = new QlmAspService.ActivateKeyForUserRequest();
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
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserExResponse> QlmAspService.QlmServiceSoap.ActivateKeyForUserExAsync(QlmAspService.ActivateKeyForUserExRequest request) {
            // The channel receives the request object exactly as the overload below filled it.
            return base.Channel.ActivateKeyForUserExAsync(request);
        }

        /// <summary>
        /// Extends ActivateKeyForUserAsync by one trailing int computerType, and every other
        /// argument is copied in the same order.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserExResponse> ActivateKeyForUserExAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType) {
            QlmAspService.ActivateKeyForUserExRequest inValue = new QlmAspService.ActivateKeyForUserExRequest();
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
            // computerType is the only field this request adds over the ForUser request.
            inValue.computerType = computerType;
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserExAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserEx2Response> QlmAspService.QlmServiceSoap.ActivateKeyForUserEx2Async(QlmAspService.ActivateKeyForUserEx2Request request) {
            return base.Channel.ActivateKeyForUserEx2Async(request);
        }

        /// <summary>
        /// Adds privacyConsent after computerType. It is a bool with no null state, so a value is
        /// always set on the request.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserEx2Response> ActivateKeyForUserEx2Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent) {
            QlmAspService.ActivateKeyForUserEx2Request inValue = new QlmAspService.ActivateKeyForUserEx2Request();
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
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserEx2Async(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserEx3Response> QlmAspService.QlmServiceSoap.ActivateKeyForUserEx3Async(QlmAspService.ActivateKeyForUserEx3Request request) {
            return base.Channel.ActivateKeyForUserEx3Async(request);
        }

        /// <summary>
        /// Adds a clientVersion string as the last argument. It is kept apart from qlmVersion,
        /// which is still copied in its own field.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserEx3Response> ActivateKeyForUserEx3Async(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string email, string pcid, string computerName, int productID, int majorVersion, int minorVersion, string qlmVersion, string userData1, string affiliateID, int computerType, bool privacyConsent, string clientVersion) {
            QlmAspService.ActivateKeyForUserEx3Request inValue = new QlmAspService.ActivateKeyForUserEx3Request();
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
            return ((QlmAspService.QlmServiceSoap)(this)).ActivateKeyForUserEx3Async(inValue);
        }
        
        /// <summary>
        /// Like the other explicit implementations, this takes a prebuilt
        /// ActivateKeyForUserEx4Request, so whoever calls it must fill the request's fields first.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.ActivateKeyForUserEx4Response> QlmAspService.QlmServiceSoap.ActivateKeyForUserEx4Async(QlmAspService.ActivateKeyForUserEx4Request request) {
            // base.Channel is the proxy that ClientBase creates from the client's endpoint
            // configuration, and the request is passed to it without changes.
            return base.Channel.ActivateKeyForUserEx4Async(request);
        }
    }
}
