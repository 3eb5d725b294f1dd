/*
 * Asynchronous client calls for the user-data, customer, product-property, order and
 * email-template operations of the QlmServiceSoap contract. Every method returns the Task from the
 * channel that ClientBase opens for the contract, so awaiting it waits on the remote call and its
 * faults surface through that Task. Two shapes appear: request-object methods pass a prepared
 * message straight to base.Channel, while flattened overloads copy a header and strings into a new
 * request and reach the channel through an explicit interface member hidden from IntelliSense.
 */
namespace QlmAspService {
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        /// <summary>
        /// Passes the caller's request unchanged, with no fields filled in here, so the caller must
        /// set the header and any key fields before calling.
        /// </summary>
        public System.Threading.Tasks.Task<GetCustomerInfoResponse> GetCustomerInfoAsync(GetCustomerInfoRequest request) {
            return base.Channel.GetCustomerInfoAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetCustomerInfoFromActivationKeyResponse> GetCustomerInfoFromActivationKeyAsync(GetCustomerInfoFromActivationKeyRequest request) {
            return base.Channel.GetCustomerInfoFromActivationKeyAsync(request);
        }
        
        /// <summary>
        /// The result and any failure come only from the channel's Task; this method adds no retry,
        /// timeout or error handling of its own.
        /// </summary>
        public System.Threading.Tasks.Task<GetUserDataResponse> GetUserDataAsync(GetUserDataRequest request) {
            return base.Channel.GetUserDataAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetUserDataFromActivationLogResponse> GetUserDataFromActivationLogAsync(GetUserDataFromActivationLogRequest request) {
            return base.Channel.GetUserDataFromActivationLogAsync(request);
        }
        
        /// <summary>
        /// Explicit implementation, so it can be called only through a QlmServiceSoap reference;
        /// the attribute keeps it out of ordinary member lists in favor of the flattened overload
        /// below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataResponse> QlmServiceSoap.SetUserDataAsync(SetUserDataRequest request) {
            return base.Channel.SetUserDataAsync(request);
        }
        
        /// <summary>
        /// Each argument maps one to one onto the request field of the same name; null or empty
        /// strings are copied as they are, and nothing is checked before sending.
        /// </summary>
        public System.Threading.Tasks.Task<SetUserDataResponse> SetUserDataAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData) {
            SetUserDataRequest inValue = new SetUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.userData = userData;
            // The cast selects the explicit interface member above; without it the call would not
            // bind there, because the class exposes no public SetUserDataAsync that takes a
            // request object.
            return ((QlmServiceSoap)(this)).SetUserDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> QlmServiceSoap.SetUserDataInActivationLogAsync(SetUserDataInActivationLogRequest request) {
            return base.Channel.SetUserDataInActivationLogAsync(request);
        }
        
        /// <summary>
        /// Works like SetUserDataAsync with an extra computerID field; all four arguments fill the
        /// request and go out through the explicit member above.
        /// </summary>
        public System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData) {
            SetUserDataInActivationLogRequest inValue = new SetUserDataInActivationLogRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.userData = userData;
            return ((QlmServiceSoap)(this)).SetUserDataInActivationLogAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<GetProductPropertiesResponse> GetProductPropertiesAsync(GetProductPropertiesRequest request) {
            return base.Channel.GetProductPropertiesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetProductPropertiesResponse> QlmServiceSoap.SetProductPropertiesAsync(SetProductPropertiesRequest request) {
            return base.Channel.SetProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// Here productProperties is sent as a single string, so any structure inside it is up to
        /// the caller and the service.
        /// </summary>
        public System.Threading.Tasks.Task<SetProductPropertiesResponse> SetProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
            SetProductPropertiesRequest inValue = new SetProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).SetProductPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> QlmServiceSoap.UpgradeProductPropertiesAsync(UpgradeProductPropertiesRequest request) {
            return base.Channel.UpgradeProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// This request carries only the header and eFilter; no activation key is set, unlike the
        /// other flattened overloads here.
        /// </summary>
        public System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> UpgradeProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
            UpgradeProductPropertiesRequest inValue = new UpgradeProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eFilter = eFilter;
            return ((QlmServiceSoap)(this)).UpgradeProductPropertiesAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<GetOrderResponse> GetOrderAsync(GetOrderRequest request) {
            return base.Channel.GetOrderAsync(request);
        }
        
        /// <summary>
        /// Only this explicit form appears here, so a caller must cast the client to QlmServiceSoap
        /// and build the UploadEmailTemplatesRequest itself.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadEmailTemplatesResponse> QlmServiceSoap.UploadEmailTemplatesAsync(UploadEmailTemplatesRequest request) {
            return base.Channel.UploadEmailTemplatesAsync(request);
        }
    }
}
