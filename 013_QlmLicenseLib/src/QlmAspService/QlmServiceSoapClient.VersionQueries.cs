/*
 * Exposes the service's email-provider, activation-key, version and product-feature operations as
 * task-returning calls on the generated SOAP client. Each call ends at base.Channel, the proxy
 * that ClientBase creates for the QlmServiceSoap contract, which sends the request object and
 * yields the typed response. Most operations come in pairs: a public overload copies a
 * QlmSoapHeader and plain arguments into a new request object, then casts this to QlmServiceSoap
 * to reach an explicit interface member that hands that object to the channel. No fields are
 * declared here, so every call depends on the channel that ClientBase owns.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Passes a caller-built request straight to the channel and returns the channel's task
        /// unawaited, with no continuation or error handling added here.
        /// </summary>
        public System.Threading.Tasks.Task<GetGenericEmailProvidersResponse> GetGenericEmailProvidersAsync(GetGenericEmailProvidersRequest request) {
            return base.Channel.GetGenericEmailProvidersAsync(request);
        }
        
        /// <summary>
        /// Forwards directly, like the generic-provider call; this file offers no
        /// header-plus-arguments overload for it, so the caller must build the request and set its
        /// header.
        /// </summary>
        public System.Threading.Tasks.Task<GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(GetBannedEmailProvidersRequest request) {
            return base.Channel.GetBannedEmailProvidersAsync(request);
        }
        
        /// <summary>
        /// Explicit contract implementation, marked Advanced so editors hide it from default
        /// completion lists; it can only be reached through a QlmServiceSoap reference, as the
        /// overload below does.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> QlmServiceSoap.GetActivationKeyFromOrderAsync(GetActivationKeyFromOrderRequest request) {
            return base.Channel.GetActivationKeyFromOrderAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrder) {
            GetActivationKeyFromOrderRequest inValue = new GetActivationKeyFromOrderRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            // The argument is copied without any null or empty check, so such values reach the
            // service unchanged.
            inValue.eOrder = eOrder;
            // The cast is required because the request-taking member exists only as an explicit
            // implementation; without it, the call would match only this two-argument overload and
            // would not compile.
            return ((QlmServiceSoap)(this)).GetActivationKeyFromOrderAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> QlmServiceSoap.GetActivationKeyFromUserDataAsync(GetActivationKeyFromUserDataRequest request) {
            return base.Channel.GetActivationKeyFromUserDataAsync(request);
        }
        
        /// <summary>
        /// Same build-then-forward pattern as the order-based overload, carrying eUserData instead
        /// of eOrder.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationKeyFromUserDataResponse> GetActivationKeyFromUserDataAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserData) {
            GetActivationKeyFromUserDataRequest inValue = new GetActivationKeyFromUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eUserData = eUserData;
            return ((QlmServiceSoap)(this)).GetActivationKeyFromUserDataAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> QlmServiceSoap.GetActivationKeyFromLegacyKeyAsync(GetActivationKeyFromLegacyKeyRequest request) {
            return base.Channel.GetActivationKeyFromLegacyKeyAsync(request);
        }
        
        /// <summary>
        /// Same pattern again, with eLegacyKey as the only payload beside the header.
        /// </summary>
        public System.Threading.Tasks.Task<GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLegacyKey) {
            GetActivationKeyFromLegacyKeyRequest inValue = new GetActivationKeyFromLegacyKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLegacyKey = eLegacyKey;
            return ((QlmServiceSoap)(this)).GetActivationKeyFromLegacyKeyAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> QlmServiceSoap.GetLatestEligibleVersionAsync(GetLatestEligibleVersionRequest request) {
            return base.Channel.GetLatestEligibleVersionAsync(request);
        }
        
        /// <summary>
        /// Each parameter is copied into the field of the same name, for example activationKey "K",
        /// computerKey "C", productID 5, majorVersion 3, minorVersion 1 yields a request holding
        /// exactly those five values plus the header.
        /// </summary>
        public System.Threading.Tasks.Task<GetLatestEligibleVersionResponse> GetLatestEligibleVersionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string activationKey, string computerKey, int productID, int majorVersion, int minorVersion) {
            GetLatestEligibleVersionRequest inValue = new GetLatestEligibleVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.activationKey = activationKey;
            inValue.computerKey = computerKey;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetLatestEligibleVersionAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetLatestVersionResponse> QlmServiceSoap.GetLatestVersionAsync(GetLatestVersionRequest request) {
            return base.Channel.GetLatestVersionAsync(request);
        }
        
        /// <summary>
        /// Unlike the eligible-version call, this request carries no activation or computer key,
        /// only product and version numbers.
        /// </summary>
        public System.Threading.Tasks.Task<GetLatestVersionResponse> GetLatestVersionAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, int productID, int majorVersion, int minorVersion) {
            GetLatestVersionRequest inValue = new GetLatestVersionRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetLatestVersionAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetProductFeaturesResponse> QlmServiceSoap.GetProductFeaturesAsync(GetProductFeaturesRequest request) {
            return base.Channel.GetProductFeaturesAsync(request);
        }
        
        /// <summary>
        /// Sends both eProductName and productID with the version pair; both are forwarded even if
        /// only one is filled in.
        /// </summary>
        public System.Threading.Tasks.Task<GetProductFeaturesResponse> GetProductFeaturesAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eProductName, int productID, int majorVersion, int minorVersion) {
            GetProductFeaturesRequest inValue = new GetProductFeaturesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eProductName = eProductName;
            inValue.productID = productID;
            inValue.majorVersion = majorVersion;
            inValue.minorVersion = minorVersion;
            return ((QlmServiceSoap)(this)).GetProductFeaturesAsync(inValue);
        }
    }
}
