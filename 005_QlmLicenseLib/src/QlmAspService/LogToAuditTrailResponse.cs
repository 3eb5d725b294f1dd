namespace QlmAspService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LogToAuditTrailResponse", WrapperNamespace="http://www.bramenex.net/qlmweb", IsWrapped=true)]
    public class LogToAuditTrailResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bramenex.net/qlmweb", Order=0)]
        public string response;
        
        public LogToAuditTrailResponse() {
        }

        public LogToAuditTrailResponse(string response) {
            this.response = response;
        }
    }
}
