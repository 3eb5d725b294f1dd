#pragma warning disable 1591

namespace QlmAspService {

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationKeyFromOrder", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetActivationKeyFromOrderRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eOrder;
        
        public GetActivationKeyFromOrderRequest() {
        }
        
        public GetActivationKeyFromOrderRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eOrder) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eOrder = eOrder;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationKeyFromOrderResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetActivationKeyFromOrderResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public GetActivationKeyFromOrderResponse() {
        }
        
        public GetActivationKeyFromOrderResponse(string response) {
            this.response = response;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationKeyFromUserData", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetActivationKeyFromUserDataRequest {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.license-vendor.example/qlmweb")]
        public QlmAspService.QlmSoapHeader QlmSoapHeader;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string eUserData;
        
        public GetActivationKeyFromUserDataRequest() {
        }
        
        public GetActivationKeyFromUserDataRequest(QlmAspService.QlmSoapHeader QlmSoapHeader, string eUserData) {
            this.QlmSoapHeader = QlmSoapHeader;
            this.eUserData = eUserData;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetActivationKeyFromUserDataResponse", WrapperNamespace="http://www.license-vendor.example/qlmweb", IsWrapped=true)]
    public partial class GetActivationKeyFromUserDataResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.license-vendor.example/qlmweb", Order=0)]
        public string response;
        
        public GetActivationKeyFromUserDataResponse() {
        }
        
        public GetActivationKeyFromUserDataResponse(string response) {
            this.response = response;
        }
    }
}
