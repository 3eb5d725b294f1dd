namespace QlmAspService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.ComponentModel;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateKeyForUserEx3Response", WrapperNamespace="http://www.interactive-studios.net/qlmweb", IsWrapped=true)]
    public class ActivateKeyForUserEx3Response {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.interactive-studios.net/qlmweb", Order=0)]
        public string response;
        
        public ActivateKeyForUserEx3Response() {
        }
        
        public ActivateKeyForUserEx3Response(string response) {
            this.response = response;
        }
    }
}
