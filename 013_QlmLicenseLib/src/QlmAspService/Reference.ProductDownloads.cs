namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CancelMaintenancePlanByFilterResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class CancelMaintenancePlanByFilterResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string result;
        
        public CancelMaintenancePlanByFilterResponse() {
        }
        
        public CancelMaintenancePlanByFilterResponse(string result) {
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionExpiryDate", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class GetSubscriptionExpiryDateRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eActivationKey;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string eComputerKey;
        
        public GetSubscriptionExpiryDateRequest() {
        }
        
        public GetSubscriptionExpiryDateRequest(QlmSoapHeader QlmSoapHeader, string eActivationKey, string eComputerKey) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eActivationKey = eActivationKey;
            this.eComputerKey = eComputerKey;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSubscriptionExpiryDateResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class GetSubscriptionExpiryDateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public System.DateTime subscriptionExpiryDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string response;
        
        public GetSubscriptionExpiryDateResponse() {
        }
        
        public GetSubscriptionExpiryDateResponse(System.DateTime subscriptionExpiryDate, string response) {
            this.subscriptionExpiryDate = subscriptionExpiryDate;
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadProducts", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class DownloadProductsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eRequest;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public System.DateTime lastProductUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string eDataSet;
        
        public DownloadProductsRequest() {
        }
        
        public DownloadProductsRequest(QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastProductUpdate, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastProductUpdate = lastProductUpdate;
            this.eDataSet = eDataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadProductsResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class DownloadProductsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public System.DateTime lastProductUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string eDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string result;
        
        public DownloadProductsResponse() {
        }
        
        public DownloadProductsResponse(System.DateTime lastProductUpdate, string eDataSet, string result) {
            this.lastProductUpdate = lastProductUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadAffiliates", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class DownloadAffiliatesRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eRequest;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public System.DateTime lastAffiliateUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string eDataSet;
        
        public DownloadAffiliatesRequest() {
        }
        
        public DownloadAffiliatesRequest(QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastAffiliateUpdate, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastAffiliateUpdate = lastAffiliateUpdate;
            this.eDataSet = eDataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadAffiliatesResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class DownloadAffiliatesResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public System.DateTime lastAffiliateUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string eDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string result;
        
        public DownloadAffiliatesResponse() {
        }
        
        public DownloadAffiliatesResponse(System.DateTime lastAffiliateUpdate, string eDataSet, string result) {
            this.lastAffiliateUpdate = lastAffiliateUpdate;
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserGroup", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class GetUserGroupRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eUsername;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string eDataSet;
        
        public GetUserGroupRequest() {
        }
        
        public GetUserGroupRequest(QlmSoapHeader QlmSoapHeader, string eUsername, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eUsername = eUsername;
            this.eDataSet = eDataSet;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetUserGroupResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class GetUserGroupResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eDataSet;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public string result;
        
        public GetUserGroupResponse() {
        }
        
        public GetUserGroupResponse(string eDataSet, string result) {
            this.eDataSet = eDataSet;
            this.result = result;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadOrganizations", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public partial class DownloadOrganizationsRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.bramenex.net/qlmweb")]
        public QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string eRequest;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=1)]
        public System.DateTime lastUpdate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=2)]
        public string eDataSet;
        
        public DownloadOrganizationsRequest() {
        }
        
        public DownloadOrganizationsRequest(QlmSoapHeader QlmSoapHeader, string eRequest, System.DateTime lastUpdate, string eDataSet) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eRequest = eRequest;
            this.lastUpdate = lastUpdate;
            this.eDataSet = eDataSet;
        }
    }
}
