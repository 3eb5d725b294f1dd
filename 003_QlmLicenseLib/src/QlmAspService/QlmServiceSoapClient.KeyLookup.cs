/*
 * Forwards asynchronous SOAP operations for activation-key lookup, activation logs, activated
 * systems, email provider lists and version checks to the WCF channel that ClientBase builds from
 * the QlmServiceSoap contract. Each method returns the channel's Task directly without awaiting
 * it, so results and faults appear only when the caller awaits. Several operations come in pairs:
 * an explicit interface implementation that hands a request message to the channel, and a public
 * overload that packs a header and plain arguments into that message and routes it back through
 * the interface. The methods shown keep no state of their own, so each call depends on the
 * channel's state in ClientBase.
 */
namespace QlmAspService {
    
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <remarks/>
        public System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync() {
            // This operation and the next return a plain Task with no response object, so the
            // caller learns only of completion or a fault, and no arguments reach the channel.
            return base.Channel.GetAnalyticsInstallsHttpAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync() {
            return base.Channel.RetrieveActivationKeyHttpAsync();
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationLogResponse> GetActivationLogAsync(GetActivationLogRequest request) {
            // The request object is passed on unchanged, so the caller must fill in its header and
            // fields before calling.
            return base.Channel.GetActivationLogAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivatedSystemsResponse> GetActivatedSystemsAsync(GetActivatedSystemsRequest request) {
            return base.Channel.GetActivatedSystemsAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetGenericEmailProvidersResponse> GetGenericEmailProvidersAsync(GetGenericEmailProvidersRequest request) {
            return base.Channel.GetGenericEmailProvidersAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(GetBannedEmailProvidersRequest request) {
            return base.Channel.GetBannedEmailProvidersAsync(request);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> QlmServiceSoap.GetActivationKeyFromOrderAsync(GetActivationKeyFromOrderRequest request) {
            // Being an explicit implementation, this is reachable only through a
            // QlmServiceSoap-typed reference, which is how the public overload below gets here.
            return base.Channel.GetActivationKeyFromOrderAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(QlmSoapHeader QlmSoapHeader, string eOrder) {
            // The cast selects the explicit implementation above. Without it, the class exposes no
            // overload that takes a request object, so the call would not compile. The header and
            // eOrder are copied into the message as given, so a null eOrder is sent as null.
            return ((QlmServiceSoap)(this)).GetActivationKeyFromOrderAsync(new GetActivationKeyFromOrderRequest() {
                        QlmSoapHeader = QlmSoapHeader,
                        eOrder = eOrder,
                    });
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> QlmServiceSoap.GetActivationKeyFromUserDataAsync(GetActivationKeyFromUserDataRequest request) {
            return base.Channel.GetActivationKeyFromUserDataAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> GetActivationKeyFromUserDataAsync(QlmSoapHeader QlmSoapHeader, string eUserData) {
            // This follows the same path as the order lookup, with eUserData as the only payload
            // field besides the header.
            return ((QlmServiceSoap)(this)).GetActivationKeyFromUserDataAsync(new GetActivationKeyFromUserDataRequest() {
                        QlmSoapHeader = QlmSoapHeader,
                        eUserData = eUserData,
                    });
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> QlmServiceSoap.GetActivationKeyFromLegacyKeyAsync(GetActivationKeyFromLegacyKeyRequest request) {
            return base.Channel.GetActivationKeyFromLegacyKeyAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(QlmSoapHeader QlmSoapHeader, string eLegacyKey) {
            // This follows the same path again, with eLegacyKey as the payload field.
            return ((QlmServiceSoap)(this)).GetActivationKeyFromLegacyKeyAsync(new GetActivationKeyFromLegacyKeyRequest() {
                        QlmSoapHeader = QlmSoapHeader,
                        eLegacyKey = eLegacyKey,
                    });
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> QlmServiceSoap.GetLatestEligibleVersionAsync(GetLatestEligibleVersionRequest request) {
            return base.Channel.GetLatestEligibleVersionAsync(request);
        }
        
        /// <remarks/>
        public System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> GetLatestEligibleVersionAsync(QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion) {
            // All six values are copied into the request without checks. For example, productID 0
            // with majorVersion 0 and minorVersion 0 is still forwarded to the service as is.
            return ((QlmServiceSoap)(this)).GetLatestEligibleVersionAsync(new GetLatestEligibleVersionRequest() {
                        QlmSoapHeader = QlmSoapHeader,
                        activationKey = activationKey,
                        computerKey = computerKey,
                        productID = productID,
                        majorVersion = majorVersion,
                        minorVersion = minorVersion,
                    });
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestVersionResponse> QlmServiceSoap.GetLatestVersionAsync(GetLatestVersionRequest request) {
            // No convenience overload accompanies this one, so callers build a
            // GetLatestVersionRequest themselves and call it through a QlmServiceSoap reference.
            return base.Channel.GetLatestVersionAsync(request);
        }
    }
}
