/*
 * Asynchronous calls to a SOAP licensing service for customer lookup, user data, product
 * properties, orders and email templates, each forwarded to the WCF channel that ClientBase
 * exposes as Channel. There are two call shapes: methods taking a ready-made request object pass
 * it straight to the channel, while the argument overloads copy their parameters into a new
 * request object and re-enter through the matching explicit interface member, which then forwards
 * it. The class holds no state of its own beyond the channel kept by the base class.
 */
namespace QlmAspService {
    
    public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
        
        /// <summary>
        /// Hands back the channel's own task without awaiting it, so any fault or cancellation
        /// reaches the caller unchanged.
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
        /// Explicit interface member taking the whole request; the attribute hides it from standard
        /// editor completion lists, though it stays callable through a QlmServiceSoap reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataResponse> QlmAspService.QlmServiceSoap.SetUserDataAsync(SetUserDataRequest request) {
            return base.Channel.SetUserDataAsync(request);
        }
        
        /// <summary>
        /// Packs the header, key and data into one request object; nulls are copied as given, with
        /// no checks here.
        /// </summary>
        public System.Threading.Tasks.Task<SetUserDataResponse> SetUserDataAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData) {
            SetUserDataRequest inValue = new SetUserDataRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.userData = userData;
            // The cast is required because the one-argument overload exists only as an explicit
            // interface member, so without it this call would not resolve against the class's own
            // three-argument method.
            return ((QlmServiceSoap)(this)).SetUserDataAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> QlmAspService.QlmServiceSoap.SetUserDataInActivationLogAsync(SetUserDataInActivationLogRequest request) {
            return base.Channel.SetUserDataInActivationLogAsync(request);
        }
        
        /// <summary>
        /// Follows the SetUserDataAsync pattern but also carries computerID alongside the
        /// activation key in the request.
        /// </summary>
        public System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData) {
            SetUserDataInActivationLogRequest inValue = new SetUserDataInActivationLogRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.computerID = computerID;
            inValue.userData = userData;
            // Goes through the interface so that this path and direct interface callers send the
            // request to the channel the same way.
            return ((QlmServiceSoap)(this)).SetUserDataInActivationLogAsync(inValue);
        }

        public System.Threading.Tasks.Task<GetProductPropertiesResponse> GetProductPropertiesAsync(GetProductPropertiesRequest request) {
            return base.Channel.GetProductPropertiesAsync(request);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetProductPropertiesResponse> QlmAspService.QlmServiceSoap.SetProductPropertiesAsync(SetProductPropertiesRequest request) {
            return base.Channel.SetProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// Sends productProperties as a single string, so the argument is passed unparsed and
        /// unvalidated.
        /// </summary>
        public System.Threading.Tasks.Task<SetProductPropertiesResponse> SetProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
            SetProductPropertiesRequest inValue = new SetProductPropertiesRequest();
            inValue.QlmSoapHeader = QlmSoapHeader;
            inValue.eActivationKey = eActivationKey;
            inValue.productProperties = productProperties;
            return ((QlmServiceSoap)(this)).SetProductPropertiesAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> QlmAspService.QlmServiceSoap.UpgradeProductPropertiesAsync(UpgradeProductPropertiesRequest request) {
            return base.Channel.UpgradeProductPropertiesAsync(request);
        }
        
        /// <summary>
        /// Only the header and eFilter go into this request; no activation key is set.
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
        /// Like the other explicit members, this one is reached only through a QlmServiceSoap
        /// reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UploadEmailTemplatesResponse> QlmAspService.QlmServiceSoap.UploadEmailTemplatesAsync(UploadEmailTemplatesRequest request) {
            return base.Channel.UploadEmailTemplatesAsync(request);
        }
    }
}
