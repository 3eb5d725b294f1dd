namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;

    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="RenewMaintenancePlanExResponse",
        WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class RenewMaintenancePlanExResponse {
        
        [MessageBodyMemberAttribute(Namespace="http://www.licensing.example/qlmweb", Order=0)]
        public string response;
        
        public RenewMaintenancePlanExResponse() {
        }
        
        public RenewMaintenancePlanExResponse(string response) {
            this.response = response;
        }
    }
}
