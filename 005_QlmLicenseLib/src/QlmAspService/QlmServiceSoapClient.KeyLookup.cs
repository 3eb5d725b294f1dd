/*
 * Gives asynchronous access to the key-lookup and version operations of the SOAP service by
 * forwarding each call to the WCF channel held by ClientBase. Operations that take a request
 * message come in pairs. A hidden explicit interface method passes the request object straight to
 * base.Channel. A public overload builds that request from a QlmSoapHeader and plain arguments,
 * then calls the hidden method through the QlmServiceSoap interface. No state is kept here beyond
 * the channel inherited from ClientBase.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Returns a non-generic Task, so callers learn only whether the call completed or faulted;
        /// no response value comes back.
        /// </summary>
        public System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync() {
            return base.Channel.GetAnalyticsInstallsHttpAsync();
        }
        
        public System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync() {
            return base.Channel.RetrieveActivationKeyHttpAsync();
        }
        
        /// <summary>
        /// Each request-object method on the class is public and passes its argument to
        /// base.Channel unchanged, so the client's configured endpoint and binding apply to the
        /// call.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationLogResponse> GetActivationLogAsync(GetActivationLogRequest request) {
            return base.Channel.GetActivationLogAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetActivatedSystemsResponse> GetActivatedSystemsAsync(GetActivatedSystemsRequest request) {
            return base.Channel.GetActivatedSystemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetGenericEmailProvidersResponse> GetGenericEmailProvidersAsync(GetGenericEmailProvidersRequest request) {
            return base.Channel.GetGenericEmailProvidersAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(GetBannedEmailProvidersRequest request) {
            return base.Channel.GetBannedEmailProvidersAsync(request);
        }
        
        /// <summary>
        /// EditorBrowsable Advanced hides this member from default IntelliSense listings. Because
        /// it is an explicit interface implementation, it can only be reached through a
        /// QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromOrderAsync(GetActivationKeyFromOrderRequest request) {
            return base.Channel.GetActivationKeyFromOrderAsync(request);
        }
        
        /// <summary>
        /// Copies the header and eOrder into a new request object. The cast of this to
        /// QlmServiceSoap is the only way to reach the explicit implementation, since the class
        /// exposes no public overload taking the request type.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(QlmSoapHeader QlmSoapHeader, string eOrder) {
            QlmAspService.GetActivationKeyFromOrderRequest inValue = new QlmAspService.GetActivationKeyFromOrderRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrder = eOrder;
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromOrderAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromUserDataAsync(GetActivationKeyFromUserDataRequest request) {
            return base.Channel.GetActivationKeyFromUserDataAsync(request);
        }
        
        /// <summary>
        /// Same pattern as the order lookup: the header and eUserData are wrapped into a request,
        /// then sent through the interface-typed call.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> GetActivationKeyFromUserDataAsync(QlmSoapHeader QlmSoapHeader, string eUserData) {
            QlmAspService.GetActivationKeyFromUserDataRequest inValue = new QlmAspService.GetActivationKeyFromUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserData = eUserData;
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromUserDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromLegacyKeyAsync(GetActivationKeyFromLegacyKeyRequest request) {
            return base.Channel.GetActivationKeyFromLegacyKeyAsync(request);
        }
        
        /// <summary>
        /// Wraps the header and eLegacyKey into a request object and routes it through the explicit
        /// implementation.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(QlmSoapHeader QlmSoapHeader, string eLegacyKey) {
            QlmAspService.GetActivationKeyFromLegacyKeyRequest inValue = new QlmAspService.GetActivationKeyFromLegacyKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLegacyKey = eLegacyKey;
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromLegacyKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> QlmAspService.QlmServiceSoap.GetLatestEligibleVersionAsync(GetLatestEligibleVersionRequest request) {
            return base.Channel.GetLatestEligibleVersionAsync(request);
        }
        
        /// <summary>
        /// Every argument is copied into the request without checks. For example, productID 7,
        /// majorVersion 2 and minorVersion 0 arrive in the request as exactly 7, 2 and 0.
        /// </summary>
        public System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> GetLatestEligibleVersionAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion) {
            QlmAspService.GetLatestEligibleVersionRequest inValue = new QlmAspService.GetLatestEligibleVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).GetLatestEligibleVersionAsync(inValue);
        }
        
        /// <summary>
        /// Only the request-object form of this operation appears here. Callers build a
        /// GetLatestVersionRequest themselves and invoke it through a QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestVersionResponse> QlmAspService.QlmServiceSoap.GetLatestVersionAsync(GetLatestVersionRequest request) {
            return base.Channel.GetLatestVersionAsync(request);
        }
    }
}
