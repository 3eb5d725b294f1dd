namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNonInstalledOrdersCountResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetNonInstalledOrdersCountResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public GetNonInstalledOrdersCountResponse() {
        }

        public GetNonInstalledOrdersCountResponse(string response) {
            this.response = response;
        }
    }
}
