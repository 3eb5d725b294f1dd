/*
 * Forwards asynchronous customer, user-data, product-property and order calls from this client to
 * the service channel that ClientBase<QlmServiceSoap> supplies, without changing their payloads.
 * Methods that take a request object pass it straight to base.Channel. The overloads that take
 * parameter lists first pack their arguments into a request object, then cast this to the
 * interface so the call lands on the matching explicit implementation, which forwards to the
 * channel. Nothing here keeps state beyond what the base class holds, and each returned Task is
 * the channel's own task.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// The channel's task is returned as is, so nothing here catches, wraps or retries faults
        /// or cancellation.
        /// </summary>
        public System.Threading.Tasks.Task<GetCustomerInfoResponse> GetCustomerInfoAsync(GetCustomerInfoRequest request) {
            return base.Channel.GetCustomerInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetCustomerInfoFromActivationKeyResponse> GetCustomerInfoFromActivationKeyAsync(GetCustomerInfoFromActivationKeyRequest request) {
            return base.Channel.GetCustomerInfoFromActivationKeyAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUserDataResponse> GetUserDataAsync(GetUserDataRequest request) {
            return base.Channel.GetUserDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUserDataFromActivationLogResponse> GetUserDataFromActivationLogAsync(GetUserDataFromActivationLogRequest request) {
            return base.Channel.GetUserDataFromActivationLogAsync(request);
        }
        
        /// <summary>
        /// The Advanced attribute hides this explicit implementation from ordinary IntelliSense
        /// listings. It can be reached only through a QlmServiceSoap-typed reference, which is how
        /// the overload below calls it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataResponse> QlmAspService.QlmServiceSoap.SetUserDataAsync(SetUserDataRequest request) {
            return base.Channel.SetUserDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetUserDataResponse> SetUserDataAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData) {
            // Each request field is copied from the matching argument. Nothing checks for null, so
            // null arguments pass through unchanged.
            QlmAspService.SetUserDataRequest inValue = new QlmAspService.SetUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.userData = userData;
            // The cast selects the explicit request-object implementation. The class has no public
            // SetUserDataAsync that takes a SetUserDataRequest, so without the cast this call
            // would not compile.
            return ((QlmAspService.QlmServiceSoap)(this)).SetUserDataAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> QlmAspService.QlmServiceSoap.SetUserDataInActivationLogAsync(SetUserDataInActivationLogRequest request) {
            return base.Channel.SetUserDataInActivationLogAsync(request);
        }
        
        /// <summary>
        /// Uses the same packing pattern as the SetUserDataAsync overload, adding computerID
        /// alongside the activation key.
        /// </summary>
        public System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData) {
            QlmAspService.SetUserDataInActivationLogRequest inValue = new QlmAspService.SetUserDataInActivationLogRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.userData = userData;
            return ((QlmAspService.QlmServiceSoap)(this)).SetUserDataInActivationLogAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<GetProductPropertiesResponse> GetProductPropertiesAsync(GetProductPropertiesRequest request) {
            return base.Channel.GetProductPropertiesAsync(request);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetProductPropertiesResponse> QlmAspService.QlmServiceSoap.SetProductPropertiesAsync(SetProductPropertiesRequest request) {
            return base.Channel.SetProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// Packs the header, activation key and property string, then reaches the channel through
        /// the explicit implementation above.
        /// </summary>
        public System.Threading.Tasks.Task<SetProductPropertiesResponse> SetProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
            QlmAspService.SetProductPropertiesRequest inValue = new QlmAspService.SetProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productProperties = productProperties;
            return ((QlmAspService.QlmServiceSoap)(this)).SetProductPropertiesAsync(inValue);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> QlmAspService.QlmServiceSoap.UpgradeProductPropertiesAsync(UpgradeProductPropertiesRequest request) {
            return base.Channel.UpgradeProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// Takes only the header and eFilter. Unlike the other setters here, this request carries
        /// no activation key.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> UpgradeProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            QlmAspService.UpgradeProductPropertiesRequest inValue = new QlmAspService.UpgradeProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmAspService.QlmServiceSoap)(this)).UpgradeProductPropertiesAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<GetOrderResponse> GetOrderAsync(GetOrderRequest request) {
            return base.Channel.GetOrderAsync(request);
        }
        
        /// <summary>
        /// Callers need a QlmServiceSoap-typed reference to invoke this, because no public member
        /// of the class takes an UploadEmailTemplatesRequest.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadEmailTemplatesResponse> QlmAspService.QlmServiceSoap.UploadEmailTemplatesAsync(UploadEmailTemplatesRequest request) {
            return base.Channel.UploadEmailTemplatesAsync(request);
        }
    }
}
