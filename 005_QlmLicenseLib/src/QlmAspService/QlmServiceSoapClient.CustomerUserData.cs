/*
 * Defines part of a WCF SOAP client that reads and writes customer info, user data, product
 * properties and orders, and uploads email templates, through the typed channel supplied by
 * ClientBase. Each call returns the channel's task unchanged, with no local checks, retries or
 * caching. Some operations are exposed only as public methods taking a prebuilt request object.
 * Others pair a hidden explicit interface method with a public overload that takes loose
 * parameters, copies them into a new request object, and routes it back through the explicit
 * method to the channel.
 */
namespace QlmAspService {
   
   public partial class QlmServiceSoapClient : System.ServiceModel.ClientBase<QlmServiceSoap>, QlmServiceSoap {
       /// <summary>
       /// The caller builds the whole request, including any header it needs; the task finishes or
       /// faults when the service answers.
       /// </summary>
       public System.Threading.Tasks.Task<GetCustomerInfoResponse> GetCustomerInfoAsync(GetCustomerInfoRequest request) {
           return base.Channel.GetCustomerInfoAsync(request);
       }
       
       public System.Threading.Tasks.Task<GetCustomerInfoFromActivationKeyResponse> GetCustomerInfoFromActivationKeyAsync(GetCustomerInfoFromActivationKeyRequest request) {
           return base.Channel.GetCustomerInfoFromActivationKeyAsync(request);
       }
       
       /// <summary>
       /// Same pass-through pattern as the customer info calls; the reply object is returned as the
       /// channel delivers it.
       /// </summary>
       public System.Threading.Tasks.Task<GetUserDataResponse> GetUserDataAsync(GetUserDataRequest request) {
           return base.Channel.GetUserDataAsync(request);
       }
       
       public System.Threading.Tasks.Task<GetUserDataFromActivationLogResponse> GetUserDataFromActivationLogAsync(GetUserDataFromActivationLogRequest request) {
           return base.Channel.GetUserDataFromActivationLogAsync(request);
       }
       
       /// <summary>
       /// This explicit interface member is reachable only through a QlmServiceSoap reference, and
       /// the attribute hides it from ordinary editor completion lists so callers see the parameter
       /// overload below.
       /// </summary>
       [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
       System.Threading.Tasks.Task<SetUserDataResponse> QlmAspService.QlmServiceSoap.SetUserDataAsync(SetUserDataRequest request) {
           return base.Channel.SetUserDataAsync(request);
       }
       
       public System.Threading.Tasks.Task<SetUserDataResponse> SetUserDataAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string userData) {
           SetUserDataRequest inValue = new SetUserDataRequest();
           inValue.QlmSoapHeader = QlmSoapHeader;
           inValue.eActivationKey = eActivationKey;
           inValue.userData = userData;
           // The cast is required: the explicit member is not visible on the class type, so
           // without it this call would not compile.
           return ((QlmServiceSoap)(this)).SetUserDataAsync(inValue);
       }
       
       [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
       System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> QlmAspService.QlmServiceSoap.SetUserDataInActivationLogAsync(SetUserDataInActivationLogRequest request) {
           return base.Channel.SetUserDataInActivationLogAsync(request);
       }
       
       /// <summary>
       /// Works like SetUserDataAsync but also copies a computerID into the request, so the user
       /// data is written against the activation log rather than the key alone.
       /// </summary>
       public System.Threading.Tasks.Task<SetUserDataInActivationLogResponse> SetUserDataInActivationLogAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string computerID, string userData) {
           SetUserDataInActivationLogRequest inValue = new SetUserDataInActivationLogRequest();
           inValue.QlmSoapHeader = QlmSoapHeader;
           inValue.eActivationKey = eActivationKey;
           inValue.computerID = computerID;
           inValue.userData = userData;
           // Each property set above is a plain field copy, so null arguments travel to the
           // service unchanged.
           return ((QlmServiceSoap)(this)).SetUserDataInActivationLogAsync(inValue);
       }
       
       public System.Threading.Tasks.Task<GetProductPropertiesResponse> GetProductPropertiesAsync(GetProductPropertiesRequest request) {
           return base.Channel.GetProductPropertiesAsync(request);
       }
       
       [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
       System.Threading.Tasks.Task<SetProductPropertiesResponse> QlmAspService.QlmServiceSoap.SetProductPropertiesAsync(SetProductPropertiesRequest request) {
           return base.Channel.SetProductPropertiesAsync(request);
       }
       
       /// <summary>
       /// Sends productProperties as a single string; the client neither parses nor checks its
       /// format.
       /// </summary>
       public System.Threading.Tasks.Task<SetProductPropertiesResponse> SetProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eActivationKey, string productProperties) {
           SetProductPropertiesRequest inValue = new SetProductPropertiesRequest();
           inValue.QlmSoapHeader = QlmSoapHeader;
           inValue.eActivationKey = eActivationKey;
           inValue.productProperties = productProperties;
           return ((QlmServiceSoap)(this)).SetProductPropertiesAsync(inValue);
       }
       
       [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
       System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> QlmAspService.QlmServiceSoap.UpgradeProductPropertiesAsync(UpgradeProductPropertiesRequest request) {
           return base.Channel.UpgradeProductPropertiesAsync(request);
       }
       
       /// <summary>
       /// Unlike the other setters this one takes no activation key, only a header and eFilter.
       /// </summary>
       public System.Threading.Tasks.Task<UpgradeProductPropertiesResponse> UpgradeProductPropertiesAsync(QlmSoapHeader QlmSoapHeader, string eFilter) {
           UpgradeProductPropertiesRequest inValue = new UpgradeProductPropertiesRequest();
           inValue.QlmSoapHeader = QlmSoapHeader;
           inValue.eFilter = eFilter;
           return ((QlmServiceSoap)(this)).UpgradeProductPropertiesAsync(inValue);
       }
       
       /// <summary>
       /// Offered only in request form, with no parameter overload.
       /// </summary>
       public System.Threading.Tasks.Task<GetOrderResponse> GetOrderAsync(GetOrderRequest request) {
           return base.Channel.GetOrderAsync(request);
       }
       
       /// <summary>
       /// No public overload exists for this operation here, so callers must cast the client to
       /// QlmServiceSoap and build UploadEmailTemplatesRequest themselves.
       /// </summary>
       [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
       System.Threading.Tasks.Task<UploadEmailTemplatesResponse> QlmAspService.QlmServiceSoap.UploadEmailTemplatesAsync(UploadEmailTemplatesRequest request) {
           return base.Channel.UploadEmailTemplatesAsync(request);
       }
   }
}
