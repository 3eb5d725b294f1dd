/*
 * Forwards activation-key, version, analytics and email-provider calls from a WCF client to the
 * QlmServiceSoap channel, and returns each reply as a Task. For most key and version operations, a
 * hidden explicit interface method passes a request message to the channel. A public overload
 * builds that message from a SOAP header plus plain arguments, then routes back through the
 * interface. The other operations hand their request object, or nothing, straight to the channel.
 */
#pragma warning disable 1591

namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        /// <summary>
        /// Explicit interface implementation: callers reach it only through a QlmServiceSoap
        /// reference, and the attribute keeps it out of ordinary IntelliSense lists; it hands the
        /// prebuilt request to base.Channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromOrderResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromOrderAsync(QlmAspService.GetActivationKeyFromOrderRequest request) {
            return base.Channel.GetActivationKeyFromOrderAsync(request);
        }
        
        /// <summary>
        /// Wraps the header and the order string in a GetActivationKeyFromOrderRequest so callers
        /// need not build the message contract themselves.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrder) {
            QlmAspService.GetActivationKeyFromOrderRequest inValue = new QlmAspService.GetActivationKeyFromOrderRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrder = eOrder;
            // The cast is required because the explicit implementation above has no name on the
            // class itself; without it this call would not bind to the channel-forwarding method.
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromOrderAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromUserDataResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromUserDataAsync(QlmAspService.GetActivationKeyFromUserDataRequest request) {
            return base.Channel.GetActivationKeyFromUserDataAsync(request);
        }
        
        /// <summary>
        /// The header is copied into the request alongside eUserData, so a null header is simply
        /// passed on inside the message.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromUserDataResponse> GetActivationKeyFromUserDataAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserData) {
            QlmAspService.GetActivationKeyFromUserDataRequest inValue = new QlmAspService.GetActivationKeyFromUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserData = eUserData;
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromUserDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromLegacyKeyResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromLegacyKeyAsync(QlmAspService.GetActivationKeyFromLegacyKeyRequest request) {
            return base.Channel.GetActivationKeyFromLegacyKeyAsync(request);
        }
        
        /// <summary>
        /// Packs the header and the legacy key into a request and dispatches it through the
        /// interface member above.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLegacyKey) {
            QlmAspService.GetActivationKeyFromLegacyKeyRequest inValue = new QlmAspService.GetActivationKeyFromLegacyKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLegacyKey = eLegacyKey;
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromLegacyKeyAsync(inValue);
        }
        
        /// <summary>
        /// Takes no arguments and yields a Task with no result, so completion is the only outcome
        /// the caller observes.
        /// </summary>
        public System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync() {
            return base.Channel.GetAnalyticsInstallsHttpAsync();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetLatestEligibleVersionResponse> QlmAspService.QlmServiceSoap.GetLatestEligibleVersionAsync(QlmAspService.GetLatestEligibleVersionRequest request) {
            return base.Channel.GetLatestEligibleVersionAsync(request);
        }
        
        /// <summary>
        /// Copies all six arguments onto the request in declaration order; the three ints are value
        /// types, so 0 is sent when a caller passes it rather than being treated as absent.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetLatestEligibleVersionResponse> GetLatestEligibleVersionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion) {
            QlmAspService.GetLatestEligibleVersionRequest inValue = new QlmAspService.GetLatestEligibleVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmAspService.QlmServiceSoap)(this)).GetLatestEligibleVersionAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetLatestVersionResponse> QlmAspService.QlmServiceSoap.GetLatestVersionAsync(QlmAspService.GetLatestVersionRequest request) {
            return base.Channel.GetLatestVersionAsync(request);
        }
        
        public System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync() {
            return base.Channel.RetrieveActivationKeyHttpAsync();
        }
        
        /// <summary>
        /// Unlike the key lookups, these public methods take the message contract directly and
        /// return the channel's Task without unpacking it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationLogResponse> GetActivationLogAsync(QlmAspService.GetActivationLogRequest request) {
            return base.Channel.GetActivationLogAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetActivatedSystemsResponse> GetActivatedSystemsAsync(QlmAspService.GetActivatedSystemsRequest request) {
            return base.Channel.GetActivatedSystemsAsync(request);
        }
        
        public System.Threading.Tasks.Task<QlmAspService.GetGenericEmailProvidersResponse> GetGenericEmailProvidersAsync(QlmAspService.GetGenericEmailProvidersRequest request) {
            return base.Channel.GetGenericEmailProvidersAsync(request);
        }
        
        /// <summary>
        /// Last forwarder in this part of the class; like the three above it, it adds no header
        /// handling of its own.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(QlmAspService.GetBannedEmailProvidersRequest request) {
            return base.Channel.GetBannedEmailProvidersAsync(request);
        }
    }
}
#pragma warning restore 1591
