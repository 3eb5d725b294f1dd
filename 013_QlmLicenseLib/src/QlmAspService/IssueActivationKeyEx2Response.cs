namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IssueActivationKeyEx2Response", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx2Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string results;
        
        public IssueActivationKeyEx2Response() {
        }
        
        public IssueActivationKeyEx2Response(string results) {
            this.results = results;
        }
    }
}
