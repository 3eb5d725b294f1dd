namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetNonInstalledOrdersCountExResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class GetNonInstalledOrdersCountExResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public GetNonInstalledOrdersCountExResponse() {
        }

        public GetNonInstalledOrdersCountExResponse(string response) {
            this.response = response;
        }
    }
}
