namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="SubscribeToMailListResponse",
        WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class SubscribeToMailListResponse {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
      public SubscribeToMailListResponse() {
        }
        
        public SubscribeToMailListResponse(string response) {
            this.response = response;
        }
    }
}
