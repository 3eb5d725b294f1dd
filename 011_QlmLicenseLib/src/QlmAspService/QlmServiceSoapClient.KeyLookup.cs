/*
 * Forwards asynchronous service operations from this WCF client to the channel that ClientBase
 * supplies, returning the channel's task without awaiting it, so a fault shows up only when the
 * caller awaits. Some operations take and return message objects directly. Four are implemented
 * explicitly on the service interface and paired with public overloads that take the header and
 * plain arguments, pack them into a request object and route the call through the explicit member.
 * This part of the class keeps no state of its own.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmAspService.QlmServiceSoap>, QlmAspService.QlmServiceSoap {
        
        /// <summary>
        /// These three return a plain Task, so the caller learns only whether the call completed or
        /// failed; no value comes back.
        /// </summary>
        public System.Threading.Tasks.Task GetActivationLogHttpAsync() {
            return base.Channel.GetActivationLogHttpAsync();
        }
        
        public System.Threading.Tasks.Task GetAnalyticsInstallsHttpAsync() {
            return base.Channel.GetAnalyticsInstallsHttpAsync();
        }
        
        public System.Threading.Tasks.Task RetrieveActivationKeyHttpAsync() {
            return base.Channel.RetrieveActivationKeyHttpAsync();
        }
        
        /// <summary>
        /// The caller builds the request object and receives the whole response wrapper, unlike the
        /// four operations below that also have argument-based overloads.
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
        
        public System.Threading.Tasks.Task<QlmAspService.GetBannedEmailProvidersResponse> GetBannedEmailProvidersAsync(QlmAspService.GetBannedEmailProvidersRequest request) {
            return base.Channel.GetBannedEmailProvidersAsync(request);
        }
        
        /// <summary>
        /// This explicit interface member is hidden from ordinary editor listings by the Advanced
        /// state and can be reached only through the interface type, as the overload below does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromOrderResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromOrderAsync(QlmAspService.GetActivationKeyFromOrderRequest request) {
            return base.Channel.GetActivationKeyFromOrderAsync(request);
        }
        
        /// <summary>
        /// Copies the header and order string into a fresh request, then casts this to the
        /// interface, because the request-taking member exists only as an explicit implementation
        /// and would not be found through the class type.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromOrderResponse> GetActivationKeyFromOrderAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrder) {
            QlmAspService.GetActivationKeyFromOrderRequest inValue = new QlmAspService.GetActivationKeyFromOrderRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eOrder = eOrder;
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromOrderAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromUserDataResponse> QlmAspService.QlmServiceSoap.GetActivationKeyFromUserDataAsync(QlmAspService.GetActivationKeyFromUserDataRequest request) {
            return base.Channel.GetActivationKeyFromUserDataAsync(request);
        }
        
        /// <summary>
        /// Follows the same packing pattern as the order lookup, with the user data string as the
        /// only argument besides the header.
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
        /// Follows the same pattern; a null eLegacyKey is placed into the request as is, since
        /// nothing here checks it.
        /// </summary>
        public System.Threading.Tasks.Task<QlmAspService.GetActivationKeyFromLegacyKeyResponse> GetActivationKeyFromLegacyKeyAsync(QlmAspService.QlmSoapHeader QlmSoapHeader, string eLegacyKey) {
            QlmAspService.GetActivationKeyFromLegacyKeyRequest inValue = new QlmAspService.GetActivationKeyFromLegacyKeyRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eLegacyKey = eLegacyKey;
            return ((QlmAspService.QlmServiceSoap)(this)).GetActivationKeyFromLegacyKeyAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<QlmAspService.GetLatestEligibleVersionResponse> QlmAspService.QlmServiceSoap.GetLatestEligibleVersionAsync(QlmAspService.GetLatestEligibleVersionRequest request) {
            return base.Channel.GetLatestEligibleVersionAsync(request);
        }
        
        /// <summary>
        /// Sets the request fields one by one in parameter order. productID, majorVersion and
        /// minorVersion are plain ints with no range check here, so version 3.1 of product 7 goes
        /// out as 7, 3 and 1.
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
    }
}
