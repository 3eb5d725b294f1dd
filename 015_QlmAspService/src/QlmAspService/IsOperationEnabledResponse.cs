namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsOperationEnabledResponse", WrapperNamespace="http://www.vendor.example/qlmweb", IsWrapped=true)]
    public class IsOperationEnabledResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.vendor.example/qlmweb", Order=0)]
        public string response;
        
        public IsOperationEnabledResponse() {
        }
        
        public IsOperationEnabledResponse(string response) {
            this.response = response;
        }
    }
}
