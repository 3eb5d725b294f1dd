using System.Xml.Serialization;

namespace QlmAspService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IssueActivationKeyEx3Response", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class IssueActivationKeyEx3Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string results;
        
        public IssueActivationKeyEx3Response() {
        }
        
        public IssueActivationKeyEx3Response(string results) {
            this.results = results;
        }
    }
}
