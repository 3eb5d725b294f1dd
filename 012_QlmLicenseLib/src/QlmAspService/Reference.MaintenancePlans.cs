/*
 * Defines the SOAP message shapes that a service client sends and receives for six operations:
 * cancelling a maintenance plan by activation key or by filter, reading a subscription expiry
 * date, downloading products, downloading affiliates and getting a user group. Each request class
 * carries a QlmSoapHeader as a SOAP header plus ordered body fields, and each response class holds
 * only body fields. IsWrapped=true on every class nests the body fields inside one element named
 * by WrapperName. The classes hold no logic and do no checks: constructors only copy their
 * arguments into public fields.
 */
namespace QlmAspService {
    /// <summary>
    /// The attributes set the wire name of the wrapper element. EditorBrowsableState.Advanced hides
    /// this type from default IntelliSense listings, and DebuggerStepThrough makes the debugger
    /// step over its constructors.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="CancelMaintenancePlan", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class CancelMaintenancePlanRequest {
        
        /// <summary>
        /// Goes into the SOAP envelope header, not the body, so it travels apart from the wrapped
        /// body fields below.
        /// </summary>
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order=0 makes this the first child of the CancelMaintenancePlan wrapper element, and
        /// renaming the field or changing Order changes the XML the service receives.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        /// <summary>
        /// C# drops the implicit parameterless constructor once another constructor is declared, so
        /// this one keeps `new CancelMaintenancePlanRequest()` and field-by-field setup possible.
        /// </summary>
        public CancelMaintenancePlanRequest() {
        }
        
        /// <summary>
        /// Copies both arguments as given without validation, so a null header or key stays null in
        /// the message.
        /// </summary>
        public CancelMaintenancePlanRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
        }
    }
    
    /// <summary>
    /// Has no body members, so the reply is an empty CancelMaintenancePlanResponse wrapper element,
    /// and the caller learns only whether the call finished or faulted.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="CancelMaintenancePlanResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class CancelMaintenancePlanResponse {
        
        public CancelMaintenancePlanResponse() {
        }
    }
    
    /// <summary>
    /// Same header-plus-one-body-field shape as CancelMaintenancePlanRequest, but the single body
    /// value is eFilter inside a CancelMaintenancePlanByFilter wrapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="CancelMaintenancePlanByFilter", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class CancelMaintenancePlanByFilterRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eFilter;
        
        public CancelMaintenancePlanByFilterRequest() {
        }
        
        public CancelMaintenancePlanByFilterRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eFilter) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eFilter = eFilter;
        }
    }
    
    /// <summary>
    /// Unlike the plain cancel response, this reply carries a body value, so a caller of the
    /// by-filter operation gets a string back.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="CancelMaintenancePlanByFilterResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public class CancelMaintenancePlanByFilterResponse {
        
        /// <summary>
        /// The reply's only body element, passed back to the caller unchanged and unparsed by this
        /// class.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string result;
        
        public CancelMaintenancePlanByFilterResponse() {
        }
        
        public CancelMaintenancePlanByFilterResponse(string result) {
            this.result = result;
        }
    }
    
    /// <summary>
    /// No EditorBrowsable attribute here, so this type and the ones below show up in normal
    /// IntelliSense listings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionExpiryDate", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetSubscriptionExpiryDateRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// With Order=0 and Order=1 the wrapper always lists eActivationKey before eComputerKey.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eActivationKey;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string eComputerKey;
        
        public GetSubscriptionExpiryDateRequest() {
        }
        
        public GetSubscriptionExpiryDateRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eActivationKey, string eComputerKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.eComputerKey = eComputerKey;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionExpiryDateResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetSubscriptionExpiryDateResponse {
        
        /// <summary>
        /// DateTime is a value type, so an instance made with the parameterless constructor holds
        /// default(DateTime), 0001-01-01 00:00:00, rather than null.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public System.DateTime subscriptionExpiryDate;
        
        /// <summary>
        /// The second body element follows subscriptionExpiryDate in the wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string response;
        
        public GetSubscriptionExpiryDateResponse() {
        }
        
        public GetSubscriptionExpiryDateResponse(System.DateTime subscriptionExpiryDate, string response) {
            this.subscriptionExpiryDate = subscriptionExpiryDate;
            this.response = response;
        }
    }
    
    /// <summary>
    /// The request has three ordered body fields: eRequest, then lastProductUpdate, then eDataSet.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DownloadProducts", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DownloadProductsRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eRequest;
        
        /// <summary>
        /// Because this is a non-nullable DateTime, the element is serialized even when unset; it
        /// then holds DateTime.MinValue.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public System.DateTime lastProductUpdate;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string eDataSet;
        
        public DownloadProductsRequest() {
        }
        
        /// <summary>
        /// Assigns the header first and then the three body fields in their wire order, with no
        /// checks on any value.
        /// </summary>
        public DownloadProductsRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastProductUpdate, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastProductUpdate = lastProductUpdate;
            this.eDataSet = eDataSet;
        }
    }
    
    /// <summary>
    /// The response mirrors the request's lastProductUpdate and eDataSet fields with the same names
    /// and types, so the returned values can be stored and passed into a later
    /// DownloadProductsRequest unchanged; result follows them as a third element.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DownloadProductsResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DownloadProductsResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public System.DateTime lastProductUpdate;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string eDataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string result;
        
        public DownloadProductsResponse() {
        }
        
        /// <summary>
        /// Constructor parameters follow the Order values 0, 1, 2, so positional construction
        /// matches the wire order.
        /// </summary>
        public DownloadProductsResponse(System.DateTime lastProductUpdate, string eDataSet, string result) {
            this.lastProductUpdate = lastProductUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    
    /// <summary>
    /// Same layout as DownloadProductsRequest, with lastAffiliateUpdate in place of
    /// lastProductUpdate and a DownloadAffiliates wrapper.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DownloadAffiliates", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DownloadAffiliatesRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eRequest;
        
        /// <summary>
        /// Non-nullable DateTime like its product counterpart, so it is always present on the wire
        /// and defaults to DateTime.MinValue when not set.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public System.DateTime lastAffiliateUpdate;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string eDataSet;
        
        public DownloadAffiliatesRequest() {
        }
        
        public DownloadAffiliatesRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastAffiliateUpdate, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastAffiliateUpdate = lastAffiliateUpdate;
            this.eDataSet = eDataSet;
        }
    }
    
    /// <summary>
    /// Returns lastAffiliateUpdate and eDataSet ahead of result, in the same order and types as
    /// DownloadProductsResponse.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="DownloadAffiliatesResponse", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class DownloadAffiliatesResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public System.DateTime lastAffiliateUpdate;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string eDataSet;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=2)]
        public string result;
        
        public DownloadAffiliatesResponse() {
        }
        
        public DownloadAffiliatesResponse(System.DateTime lastAffiliateUpdate, string eDataSet, string result) {
            this.lastAffiliateUpdate = lastAffiliateUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    
    /// <summary>
    /// The request sends the username and a data-set string under the usual header, and its
    /// response type is not declared among these classes.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetUserGroup", WrapperNamespace="http://www.licensing-vendor.example/qlmweb", IsWrapped=true)]
    public class GetUserGroupRequest {
        
        [global::System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.licensing-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        /// <summary>
        /// Order=0 places eUsername ahead of eDataSet inside the GetUserGroup wrapper.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=0)]
        public string eUsername;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.licensing-vendor.example/qlmweb", Order=1)]
        public string eDataSet;
        
        public GetUserGroupRequest() {
        }
        
        /// <summary>
        /// Stores the header and both strings exactly as given, and nulls are kept rather than
        /// replaced.
        /// </summary>
        public GetUserGroupRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUsername, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eUsername = eUsername;
            this.eDataSet = eDataSet;
        }
    }
}
