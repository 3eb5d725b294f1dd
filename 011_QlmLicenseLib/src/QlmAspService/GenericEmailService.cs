#pragma warning disable 1591

namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetGenericEmailProviders", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetGenericEmailProvidersRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string[] genericEmailProviders;
        
        public GetGenericEmailProvidersRequest() {
        }
        
        public GetGenericEmailProvidersRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string[] genericEmailProviders) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.genericEmailProviders = genericEmailProviders;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetGenericEmailProvidersResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetGenericEmailProvidersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string[] genericEmailProviders;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetGenericEmailProvidersResponse() {
        }
        
        public GetGenericEmailProvidersResponse(string[] genericEmailProviders, string result) {
            this.genericEmailProviders = genericEmailProviders;
            this.result = result;
        }
    }
     
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBannedEmailProviders", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetBannedEmailProvidersRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string[] bannedEmailProviders;
        
        public GetBannedEmailProvidersRequest() {
        }
        
        public GetBannedEmailProvidersRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string[] bannedEmailProviders) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.bannedEmailProviders = bannedEmailProviders;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetBannedEmailProvidersResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetBannedEmailProvidersResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string[] bannedEmailProviders;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=1)]
        public string result;
        
        public GetBannedEmailProvidersResponse() {
        }
        
        public GetBannedEmailProvidersResponse(string[] bannedEmailProviders, string result) {
            this.bannedEmailProviders = bannedEmailProviders;
            this.result = result;
        }
    }
}
