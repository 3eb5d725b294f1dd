namespace QlmAspService {
    using System.Diagnostics;
    using System.ServiceModel;


    [DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="ReleaseKeyEx3Response", WrapperNamespace="http://www.licensing.example/qlmweb", IsWrapped=true)]
    public class ReleaseKeyEx3Response {
        
        [MessageBodyMemberAttribute(Namespace= "http://www.licensing.example/qlmweb", Order=0)]
        public string result;
        
        public ReleaseKeyEx3Response() {
        }
        
        public ReleaseKeyEx3Response(string result) {
            this.result = result;
        }
    }
}
